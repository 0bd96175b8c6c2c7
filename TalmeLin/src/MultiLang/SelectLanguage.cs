/*
 * Applies the saved UI and formatting culture at startup. LoadSettingsAndShow first calls
 * LoadSettings, which sets defaults and then overrides them from CultureSettings.xml in a folder
 * under the system drive's root. It then pushes the selected culture onto the current thread and
 * onto the defaults for threads created later. If that folder is missing, SaveSettings creates it
 * and writes the defaults.
 */
using System;
using System.Text;
using System.IO;
using System.Windows;
using System.Xml;
using System.Globalization;
using System.Threading;

namespace TalmeLin.MultiLang
{
    public class SelectLanguage : IDisposable
    {

        /// <summary>
        /// The numeric values are what gets saved, so reordering these changes how existing files
        /// load: 0 is UseDefaultCulture, 1 is UseSavedCulture and 2 is ShowDialog.
        /// </summary>
        public enum enumStartupMode
        { UseDefaultCulture, UseSavedCulture, ShowDialog };

        private enum enumCultureMatch
        { None, Language, Neutral, Region };

        enumStartupMode StartupMode;
        private CultureInfo SelectedCulture;


        private XmlReader Xmlreader;

        /// <summary>
        /// Only suppresses finalization; the reader field is closed by LoadSettings, not here.
        /// </summary>
        public void Dispose()
        {
        
            System.GC.SuppressFinalize(this);
        }


        public void LoadSettingsAndShow()
        {

            LoadSettings();

            // Both UseSavedCulture and ShowDialog apply SelectedCulture; only UseDefaultCulture
            // leaves the thread cultures untouched.
            if (StartupMode != enumStartupMode.UseDefaultCulture)
            {

                if (SelectedCulture != null) {
                    // The DefaultThread* properties cover threads started later, and the next two
                    // lines cover the thread already running.
                    CultureInfo.DefaultThreadCurrentCulture = SelectedCulture;
                    CultureInfo.DefaultThreadCurrentUICulture = SelectedCulture;
                    Thread.CurrentThread.CurrentUICulture = SelectedCulture;
                    Thread.CurrentThread.CurrentCulture = SelectedCulture;
                }
            }
        }

        void SaveSettings()
        {
            XmlWriter writer;
            // Root.Name of the system directory gives the drive root, so the settings folder
            // always sits on the system drive.
            DirectoryInfo DiskName = new DirectoryInfo(Environment.SystemDirectory);
            string path = string.Format("{0}\\CultureSettings.xml", Path.Combine(DiskName.Root.Name, GalritraDataLib.EcoProp.ParentDirLocation));

            if (!Directory.Exists(Path.Combine(DiskName.Root.Name, GalritraDataLib.EcoProp.ParentDirLocation))) {
                Directory.CreateDirectory(Path.Combine(DiskName.Root.Name, GalritraDataLib.EcoProp.ParentDirLocation));
            }
            XmlWriterSettings settings = new XmlWriterSettings { Encoding = Encoding.UTF8, Indent = true };
            writer = XmlWriter.Create(path, settings);

            writer.WriteStartDocument();
            writer.WriteStartElement("CultureSettings");

            writer.WriteStartElement("StartupMode");
            writer.WriteString(((int)StartupMode).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("Culture");
            writer.WriteString(SelectedCulture.Name);
            writer.WriteEndElement();
          
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();

        }

        void LoadSettings()
        {
            
            
            //Set default values
            //In case, settings file is not found default culture will selected.
            StartupMode = enumStartupMode.ShowDialog;
            // These defaults survive any failure below, so a missing or broken file yields
            // ShowDialog with the current UI culture.
            SelectedCulture = Thread.CurrentThread.CurrentUICulture;

            try
            {
                DirectoryInfo DiskName = new DirectoryInfo(Environment.SystemDirectory);
                string path = string.Format("{0}\\CultureSettings.xml", Path.Combine(DiskName.Root.Name, GalritraDataLib.EcoProp.ParentDirLocation));

                XmlReaderSettings XMLsettings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true };
                Xmlreader = XmlReader.Create(path, XMLsettings);

                while (Xmlreader.Read())
                {
                    switch (Xmlreader.Name)
                    {
                        case "StartupMode":
                            // For example, "1" parses to UseSavedCulture.
                            StartupMode = (enumStartupMode)int.Parse(Xmlreader.ReadString());
                            break;
                        case "Culture":
                            string strCulture = Xmlreader.ReadString();
                            // An unknown culture name throws and is caught below; any StartupMode
                            // already read stays, but SelectedCulture keeps its default.
                            CultureInfo Culture = new CultureInfo(strCulture);
                            SelectedCulture = Culture;
                            break;
                    }
                }
              
            }
            catch (DirectoryNotFoundException ex)
            {
                Console.WriteLine("Directory not found: " + ex.Message);
                // Writes the defaults so the next start finds a file; if only the file is missing,
                // the general catch applies and nothing is written.
                SaveSettings();
                return; //use default values
            }
            catch (Exception)
            {
                return; //use default values
            }

            Xmlreader.Close();

        }
    }
}
