using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Globalization;

namespace RegisterIBMDatabaseAddIns
{
    /// <summary>
    /// Caches one DB2Resource per culture and loads each one lazily on first use. The default file
    /// is db2nmp.xml.
    /// </summary>
    public class DB2Resources : IEnumerator
    {
        // Default file name for loading DB2 message resource strings.
        private const String DB2NMP_RESOURCE_FILE = "db2nmp.xml";

        // Collection of DB2Resource objects, one for each locale.
        private Hashtable m_resourceTable = new Hashtable();

        // Name of XML resource file for each locale.
        private String m_resFileName = DB2NMP_RESOURCE_FILE;

        // Default locale set on constructor execution.
        private CultureInfo m_defaultCulture = CultureInfo.CurrentCulture;

        // Default Constructor
        public DB2Resources()
        {
        }

        // Constructor that accepts a CultureInfo.
        public DB2Resources(CultureInfo cultureInfo)
        {
            m_defaultCulture = cultureInfo;
        }

        // Constructor that accepts an XML resource file name.
        public DB2Resources(String resFileName)
        {
            // A null name here falls back to db2vsnls.xml inside DB2Resource, not to db2nmp.xml.
            m_resFileName = resFileName;
        }


        // String retrieval functions.
        // Retrieve a message string by its message id.  Uses the
        // locale set on construction of the DB2Resources object.
        public String GetString(String stringID)
        {
            return GetResource(m_defaultCulture).GetString(stringID, null);
        }

        // Retrieve a message string by its message id and a list
        // of strings to replace any percent-substitutions in the
        // message.  Uses the locale set on construction of the
        // DB2Resources object.
        public String GetString(String stringID, String[] tokens)
        {
            return GetResource(m_defaultCulture).GetString(stringID, tokens);
        }

        // Retrieve a message string by its message id.  The locale of
        // the message retrieved is specified by cultureInfo argument.
        public String GetString(CultureInfo cultureInfo, String stringID)
        {
            return GetResource(cultureInfo).GetString(stringID, null);
        }

        // Retrieve a message string by its message id and a list
        // of strings to replace any percent-substitutions in the
        // message.  The locale of the message retrieved is specified
        // by cultureInfo argument.
        public String GetString(CultureInfo cultureInfo, String stringID, String[] tokens)
        {
            return GetResource(cultureInfo).GetString(stringID, tokens);
        }


        // Get the appropriate DB2Resource object.
        private DB2Resource GetResource(CultureInfo cultureInfo)
        {
            DB2Resource db2Res;

            // The unlocked Contains/read relies on Hashtable allowing one writer together with
            // many concurrent readers. The check is repeated under the lock so two threads cannot
            // both load and Add the same culture, which would make Add throw on a duplicate key.
            if (m_resourceTable.Contains(cultureInfo))
            {
                db2Res = (DB2Resource)m_resourceTable[cultureInfo];
            }
            else
            {
                lock (this)
                {
                    if (m_resourceTable.Contains(cultureInfo))
                    {
                        db2Res = (DB2Resource)m_resourceTable[cultureInfo];
                    }
                    else
                    {
                        // The messages root always comes from the registry here. A load failure
                        // leaves nothing cached, so the next call retries.
                        db2Res = new DB2Resource(cultureInfo, m_resFileName);
                        m_resourceTable.Add(cultureInfo, db2Res);
                    }
                }
            }

            return db2Res;
        }



        // Methods for navigating resource XML file, which 
        // apply to the resource for the default locale.
        public Object Current
        {
            // Enumeration always walks the default culture's cached resource, so all users of this
            // object share one cursor.
            get
            {
                return GetResource(m_defaultCulture).Current;
            }
        }

        public Boolean MoveNext()
        {
            return GetResource(m_defaultCulture).MoveNext();
        }

        public void Reset()
        {
            GetResource(m_defaultCulture).Reset();
        }

        public IEnumerator GetEnumerator()
        {
            return this;
        }
    }
}
