using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Globalization;

namespace RegisterIBMDatabaseAddIns
{
    /// <summary>
    /// Loads one XML file of message strings for a single locale and enumerates its top-level
    /// entries. The instance is its own enumerator, so only one walk can be in progress at a time.
    /// </summary>
    public class DB2Resource : IEnumerator
    {
        // Default file name for loading DB2 message resource strings.
        private const String DEFAULT_RESOURCE_FILE_NAME = "db2vsnls.xml";

        /// <summary>
        /// Root element NLS_STRINGS. It is null if the document has no such root, and every lookup
        /// then throws.
        /// </summary>
        private XmlNode m_topNode;
        /// <summary>
        /// The cursor starts on m_topNode, which means "before the first entry". Null means the
        /// walk is finished.
        /// </summary>
        private XmlNode m_currNode;

        // Constructor (locale default; db2vsnls.xml; messages path default).
        public DB2Resource()
            : this(CultureInfo.CurrentCulture, null, null)
        {
        }

        // Constructor (locale default; specified resource file; messages path default).
        public DB2Resource(String szResFileName)
            : this(CultureInfo.CurrentCulture, szResFileName, null)
        {
        }

        // Constructor (locale default; specified resource file; specified messages path).
        public DB2Resource(String szResFileName, String szMsgPath)
            : this(CultureInfo.CurrentCulture, szResFileName, szMsgPath)
        {
        }

        // Constructor (specified locale; specified resource file; messages path default).
        public DB2Resource(CultureInfo cultureInfo, String szResFileName)
            : this(cultureInfo, szResFileName, null)
        {
        }

        // Constructor (specified locale; specified resource file; specified messages path).
        public DB2Resource(CultureInfo cultureInfo, String szResFileName, String szMsgPathRoot)
        {
            // A null file name means db2vsnls.xml. A null root means the CommonTools INSTALLDIR
            // registry value.
            if (szResFileName == null)
            {
                szResFileName = DEFAULT_RESOURCE_FILE_NAME;
            }

            if (szMsgPathRoot == null)
            {
                // The empty-string default covers a missing value. A missing key makes GetValue
                // return null, and GetMsgPath then gives an empty path.
                szMsgPathRoot = (String)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\IBM\\CommonTools", "INSTALLDIR", "");
                Logger.writeLineLog("szMsgPathRoot " + szMsgPathRoot);
            }

            String szMsgPath = GetMsgPath(szMsgPathRoot, cultureInfo, szResFileName);
            Logger.writeLineLog("szMsgPath " + szMsgPath);
            String szFullResFileName = Path.Combine(szMsgPath, szResFileName);

            Logger.writeLineLog("szFullResFileName " + szFullResFileName);

            FileStream fileStream = null;
            try
            {
                // FileShare.Read lets other readers open the same file while it is loaded.
                fileStream = new FileStream(szFullResFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (IOException)
            {
                // The original exception is dropped, and the message carries only the full path.
                // Exceptions other than IOException, such as access denied, are not caught here
                // and pass through unchanged.
                throw new IOException("SQL0035N  The file \"" + szFullResFileName + "\" cannot be opened.");
            }

            XmlDocument xmldoc = new XmlDocument();
            try
            {
                xmldoc.Load(fileStream);
            }
            finally
            {
                fileStream.Close();
            }

            String xpathExpression = "/NLS_STRINGS";

            // Return the first child of the document.
            m_topNode = xmldoc.SelectSingleNode(xpathExpression);
            m_currNode = m_topNode;
        }
        /// <summary>
        /// Returns null when the subkey or the value is missing. The cast throws if the value is
        /// not a string.
        /// </summary>
        private String GetRegistryValue(String subKey, String keyName)
        {
            Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
            Microsoft.Win32.RegistryKey key = null;
            String szValue = null;

            key = hklm.OpenSubKey(subKey);
            if (key != null)
            {
                szValue = (String)key.GetValue(keyName);
                key.Close();
            }

            return szValue;
        }
        /// <summary>
        /// Resolves &lt;root&gt;\msg\&lt;locale dir&gt;, with fallback in this order: exact
        /// culture, then any &lt;lang&gt;_?? directory, then en_US. The en_US fallback is not
        /// checked for existence. A null root gives "", so the file is looked up relative to the
        /// current directory.
        /// </summary>
        private String GetMsgPath(String szMsgPathRoot, CultureInfo cultureInfo, String szResFileName)
        {
            String szMsgPath;

            if (szMsgPathRoot != null)
            {
                // Language subdirectory corresponding to given Locale, e.g. "en_US"
                String szLocaleDir = cultureInfo.ToString().Replace("-", "_");
                // Pathname of message directory for given locale.
                szMsgPath = Path.Combine(Path.Combine(szMsgPathRoot, "msg"), szLocaleDir);

                // If there's no message file for the given locale in the expected
                // message directory, look for subdirectories with the same language
                // and any country.
                if (!File.Exists(Path.Combine(szMsgPath, szResFileName)))
                {
                    String szLangDir = cultureInfo.TwoLetterISOLanguageName;
                    // This throws DirectoryNotFoundException if <root>\msg does not exist.
                    String[] alternateLocaleDirs = Directory.GetDirectories(Path.Combine(szMsgPathRoot, "msg"),
                                                                              szLangDir + "_??",
                                                                              SearchOption.TopDirectoryOnly);

                    // If there's at least one such directory, use the first
                    // one that's found.

                    if (alternateLocaleDirs != null && alternateLocaleDirs.Length > 0)
                    {
                        // GetDirectories returns full paths, and Path.Combine keeps the rooted
                        // second argument, so the result is that path unchanged.
                        szMsgPath = Path.Combine(Path.Combine(szMsgPathRoot, "msg"), alternateLocaleDirs[0]);
                    }

                    // Otherwise, just default to en_US
                    else
                    {
                        szMsgPath = Path.Combine(Path.Combine(szMsgPathRoot, "msg"), "en_US");
                    }
                }
            }
            else
            {
                szMsgPath = "";
            }

            return szMsgPath;
        }

        // Retrieve a message string by its id, where the string doesn't
        // contain any percent-substitutions.
        public String GetString(String stringID)
        {
            return GetString(stringID, null);
        }

        // Retrieve a message string by its id and replace any percent-substitutions
        // with the strings given in subStrings.
        public String GetString(String stringID, String[] subStrings)
        {
            // Any failure, including an unknown id (null node) or a missing root, is reported as
            // SQL10007N reason code 4.
            try
            {
                // stringID is an XPath relative to the root, normally a child element name.
                String szMessage = m_topNode.SelectSingleNode(stringID).InnerText.Trim();

                // Substitute variables for percent substitutions
                if (subStrings == null)
                {
                    return szMessage;
                }

                String substring;
                int pctsign;
                int subIndex;
                // Tokens replace %1, %2 and so on, the last first, so that %1 does not rewrite
                // the start of %10. A null token removes its placeholder.
                for (subIndex = subStrings.Length - 1; subIndex >= 0; --subIndex)
                {
                    substring = subStrings[subIndex];
                    pctsign = subIndex + 1;
                    szMessage = szMessage.Replace("%" + pctsign, substring);
                }

                return szMessage;
            }
            catch (Exception)
            {
                throw new Exception("SQL10007N Message \"" + stringID + "\" could not be retrieved.  Reason code: \"4\".");
            }
        }

        // Methods for navigating resource XML document.
        public Object Current
        {
            get
            {
                // Valid only after MoveNext has returned true.
                if (m_currNode == m_topNode || m_currNode == null)
                {
                    throw new InvalidOperationException();
                }

                // Yields "name: text" for the current element.
                return m_currNode.Name + ": " + m_currNode.InnerText.Trim();
            }
        }

        public Boolean MoveNext()
        {
            if (m_currNode != null)
            {
                if (m_currNode == m_topNode)
                {
                    m_currNode = m_topNode.FirstChild;
                }
                else
                {
                    m_currNode = m_currNode.NextSibling;
                }

                // Comment nodes are skipped. Other non-element nodes, such as whitespace or text,
                // would still be returned.
                while (m_currNode != null && m_currNode.Name.Equals("#comment"))
                {
                    m_currNode = m_currNode.NextSibling;
                }

                if (m_currNode != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void Reset()
        {
            m_currNode = m_topNode;
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }
    }
}
