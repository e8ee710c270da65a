/*
 * Loads localized strings through one shared DB2Resource, built lazily from a locale, a file name
 * and a folder held in static fields. The three setters take effect only if called before the
 * first Initialize or loadString, because once m_resource exists it is never rebuilt. A lookup
 * failure becomes the text "UnknownID".
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Globalization;
namespace RegisterIBMDatabaseAddIns
{
    public class CNLS
    {
        /// <summary>
        /// Created on first use and reused by every later call; when no locale is set, the
        /// DB2Resource constructor falls back to the current culture.
        /// </summary>
        public static DB2Resource m_resource;
        private static string m_locale;
        private static String m_localeFileName;
        private static string m_location;

        public static void SetLocale(string locale)
        {
            m_locale = locale;
        }
        public static void SetLocaleFileName(string fileName)
        {
            m_localeFileName = fileName;
        }
        public static void SetLocaleFileLocation(string location)
        {
            m_location = location;
        }

        public static void Initialize()
        {
            if (m_resource == null)
            {
                if (m_locale == null)
                {
                    m_resource = new DB2Resource(m_localeFileName, m_location);
                }
                else
                {
                    m_resource = new DB2Resource(new CultureInfo(m_locale), m_localeFileName, m_location);
                }
            }
        }

        public static string loadString(string stringID)
        {
            if (m_resource == null)
            {
                // Initialize runs outside the try, so an IOException for a resource file that
                // cannot be opened reaches the caller instead of becoming "UnknownID".
                Initialize();
            }
            try
            {
                return m_resource.GetString(stringID);
            }
            catch (Exception)
            {
                return "UnknownID";
            }
        }

        public static string loadString(string stringID, String[] subStrings)
        {
            if (m_resource == null)
            {
                Initialize();
            }
            try
            {
                // Token i replaces the placeholder %(i+1), so tokens {"2008","2010"} fill %1 and
                // %2.
                return m_resource.GetString(stringID, subStrings);
            }
            catch (Exception)
            {
                return "UnknownID";
            }
        }

        public static string loadStringControlText(string stringID, Control control)
        {
            if (m_resource == null)
            {
                Initialize();
            }
            try
            {
                control.Text = m_resource.GetString(stringID);
            }
            catch (Exception)
            {
                control.Text = "UnknownID";
            }
            return control.Text;
        }
    }
}
