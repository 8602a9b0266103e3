/*
 * Stores application settings as child elements of an ApplicationConfiguration root in one XML
 * file. ValidateAppConfig runs first: it creates the directory and file, and when any expected
 * setting is missing it moves the file to an "Old" name and writes a fresh one, copying over the
 * values the old file still holds. getAppSetting and setAppSetting then read or write one element
 * by tag name, reloading the file from disk on each call. Every method catches all exceptions, so
 * a failure shows up only as an empty string, false or an unchanged file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace PelsaRo.Labels
{
    internal class APP_Config
    {
        private string _configFilepath;
        private string _configDirPath;

        public APP_Config(string configFilepath, string configDirPath)
        {
            _configFilepath = configFilepath;
            _configDirPath = configDirPath;
        }

        /// <summary>
        /// Writes into the first element with this tag anywhere in the file. If there is none,
        /// Item(0) yields null, the exception is swallowed and nothing is saved, so this method
        /// cannot add a new setting.
        /// </summary>
        public void setAppSetting(string name, string value)
        {
            try
            {
                // Keeps the indentation written by CreateConfigFile when the file is saved back.
                XmlDocument xmlDocument = new XmlDocument()
                {
                    PreserveWhitespace = true
                };
                xmlDocument.Load(_configFilepath);
                xmlDocument.GetElementsByTagName(name).Item(0).InnerText = value;
                xmlDocument.Save(_configFilepath);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns the text of the first matching element, or an empty string when the file won't
        /// load or the element is absent, so a missing setting looks the same as an empty one.
        /// </summary>
        public string getAppSetting(string name)
        {
            string str = string.Empty;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(this._configFilepath);
                str = xmlDocument.GetElementsByTagName(name).Item(0).InnerText;
            }
            catch (Exception ex)
            {
            }
            return str;
        }

        /// <summary>
        /// Returns false only when a directory or file operation here throws; CreateConfigFile
        /// swallows its own errors.
        /// </summary>
        public bool ValidateAppConfig()
        {
            try
            {
                //Check if the Directory exists
                if (!Directory.Exists(this._configDirPath))
                    Directory.CreateDirectory(this._configDirPath);

                //Check if file exists
                if (!File.Exists(this._configFilepath))
                {
                    CreateConfigFile();
                }
                else
                {
                    // One missing non-comment setting is enough to rebuild the whole file.
                    bool CreateConfigFlag = false;
                    //Check each config value exists
                    foreach (ConfigDefault tmpConfig in this.GetConfigDefaults())
                    {
                        if (!tmpConfig.IsComment)
                        {
                            if (!this.getAppSettingExists(tmpConfig.ConfigName))
                            {
                                CreateConfigFlag = true;
                                break;
                            }
                        }
                    }
                    if (CreateConfigFlag == true)
                    {
                        // The backup path swaps ".config" for "Old.config", so Labels.config
                        // becomes LabelsOld.config. An earlier backup is deleted first because
                        // File.Move fails when the destination exists.
                        if (File.Exists(this._configFilepath.Replace(".config", "Old.config")))
                        {
                            //Delete the file
                            File.Delete(this._configFilepath.Replace(".config", "Old.config"));
                        }
                        //Rename this one to old config
                        File.Move(this._configFilepath, this._configFilepath.Replace(".config", "Old.config"));
                        // This must follow the move, because CreateConfigFile overwrites the main
                        // path and takes existing values from the backup just made.
                        CreateConfigFile();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the element exists, even if its text is empty; false when it is missing or the
        /// file won't load.
        /// </summary>
        private bool getAppSettingExists(string name)
        {
            string str = string.Empty;
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(this._configFilepath);
                str = xmlDocument.GetElementsByTagName(name).Item(0).InnerText;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads from the backup file and returns PassBackIfNull when that file is absent, won't
        /// parse or lacks the element.
        /// </summary>
        private string getOldAppSetting(string name, string PassBackIfNull)
        {
            string str = string.Empty;
            try
            {
                string oldConfigFilepath = this._configFilepath.Replace(".config", "Old.config");
                if (File.Exists(oldConfigFilepath))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.Load(oldConfigFilepath);
                    str = xmlDocument.GetElementsByTagName(name).Item(0).InnerText;
                }
                else
                {
                    //Cant find the file to pull teh value from so return default value
                    str = PassBackIfNull;
                }
                return str;
            }
            catch (Exception ex)
            {
                return PassBackIfNull;
            }
        }

        private void CreateConfigFile()
        {

            try
            {
                // Rewrites the file from scratch in indented UTF-8, with one entry for each
                // default in list order.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(this._configFilepath, System.Text.Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                xmlTextWriter.WriteStartDocument();
                xmlTextWriter.WriteStartElement("ApplicationConfiguration");
                foreach (ConfigDefault configDefault in this.GetConfigDefaults())
                {
                    // Entries flagged as comments are written as XML comments holding their name;
                    // none of the current defaults is flagged.
                    if (configDefault.IsComment)
                        xmlTextWriter.WriteComment(configDefault.ConfigName);
                    else
                        xmlTextWriter.WriteElementString(configDefault.ConfigName, getOldAppSetting(configDefault.ConfigName, configDefault.DefaultValue));
                }
                xmlTextWriter.WriteEndElement();
                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Close();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Defines the expected settings and their defaults. Adding an entry makes
        /// ValidateAppConfig rebuild any existing file that lacks it while keeping the other
        /// values. DefaultLabelTemplate is stored as the enum's integer value in text form.
        /// </summary>
        private List<ConfigDefault> GetConfigDefaults()
        {
            return new List<ConfigDefault>()
            {
                new ConfigDefault("WorkstationGroupKey", string.Empty),
                new ConfigDefault("Username", string.Empty),
                new ConfigDefault("AuthToken", string.Empty),
                new ConfigDefault("OrganizationId", string.Empty),
                new ConfigDefault("SortByCategory", "true"),
                new ConfigDefault("ShowInactive", "false"),
                new ConfigDefault("DefaultLabelTemplate", ((int)LabelTemplate.StandardLabel).ToString()),
                new ConfigDefault("SelectedPrinter", string.Empty)
            };
        }
    }
}
