/*
 * Keeps the game's settings (music and sound volume, language, vibration, and whether the
 * high-scores warning was shown) in static fields, stored as attributes of a SETTINGS element
 * under a DATA root in config.xml. LoadConfig first sets defaults, reads the file through
 * StorageManager.Exec when a connected storage device exists, then pushes the values into Audio,
 * LanguageManager and Gamepad. SaveConfig goes the other way: it pulls the live values back from
 * those systems and posts an asynchronous write. Read or write errors are swallowed, so a broken
 * file just leaves the defaults in place.
 */
using System;
using System.IO;
using System.Xml;
using Barrage;
using Barrage.GameUtils.Storage;
using Barrage.Global;
using Barrage.Input;
using Barrage.Language;
using Microsoft.Xna.Framework.Storage;

namespace AvatarNinja.Config
{
    static class GameConfig
    {
        #region Static Attributes

        private static float musicVolume;

        private static float soundVolume;

        private static string language;

        /// <summary>
        /// Starts false so the warning counts as not shown until a loaded file or
        /// HighScoresWarningIsShown says otherwise.
        /// </summary>
        private static bool highScoresWarningShown = false;

        private static bool vibrationEnabled;

        #endregion

        #region Static Properties

        /// <summary>
        /// These setters only change the stored fields; nothing reaches Audio, LanguageManager or
        /// Gamepad until ApplyConfig runs. SaveConfig also re-reads volume, language and vibration
        /// from those systems, so a value set only here is replaced before it is written.
        /// </summary>
        public static float MusicVolume
        {
            get { return musicVolume; }
            set { musicVolume = value; }
        }

        public static float SoundVolume
        {
            get { return soundVolume; }
            set { soundVolume = value; }
        }

        public static string Language
        {
            get { return language; }
            set { language = value; }
        }

        public static bool HighScoresWarningShown
        {
            get { return highScoresWarningShown; }
            set { highScoresWarningShown = value; }
        }

        public static bool VibrationEnabled
        {
            get { return vibrationEnabled; }
            set { vibrationEnabled = value; }
        }

        #endregion

        /// <summary>
        /// Sets the flag and saves at once. GatherConfig does not touch this flag, so the true
        /// value survives into the written file.
        /// </summary>
        public static void HighScoresWarningIsShown()
        {
            highScoresWarningShown = true;
            SaveConfig();
        }

        #region Static Methods

        /// <summary>
        /// The language default is whatever LanguageManager holds now, so it stays unchanged unless
        /// the file names another.
        /// </summary>
        private static void LoadDefaults()
        {
            musicVolume = 0.6f;
            soundVolume = 1f;

            highScoresWarningShown = false;

            language = LanguageManager.Language;

            vibrationEnabled = true;
        }

        /// <summary>
        /// Reads the live settings from the audio, language and gamepad systems before a save.
        /// </summary>
        private static void GatherConfig()
        {
            musicVolume = Audio.MusicVolume;
            soundVolume = Audio.SoundVolume;

            language = LanguageManager.Language;

            vibrationEnabled = Gamepad.VibrationEnabled;
        }

        private static void ApplyConfig()
        {
            Audio.MusicVolume = musicVolume;
            Audio.SoundVolume = soundVolume;

            LanguageManager.Language = language;

            Gamepad.VibrationEnabled = vibrationEnabled;
        }

        #region Save / Load

        /// <summary>
        /// Callback for a read operation. A null container means no storage is available, so the
        /// defaults stay.
        /// </summary>
        private static void loadData(StorageContainer container, object parameters)
        {
            if (container == null)
                return;

            string finalPath = Path.Combine(container.Path, "config.xml");
            if (File.Exists(finalPath))
            {
                // Any load or parse failure is swallowed. Fields read before the error keep their
                // new values and the rest keep their defaults.
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver, the XML loader fetches no external DTDs or entities named
                    // in the file.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(finalPath);
                    // Only top-level nodes named DATA are read; any other root content is ignored.
                    foreach (XmlNode xn in xmlDocument.ChildNodes)
                    {
                        switch (xn.Name)
                        {
                            case DATA:
                                LoadConfig(xn);
                                break;
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public static void LoadConfig()
        {
            // Defaults come first so that a missing file, a missing attribute or a failed read
            // still leaves every field set.
            LoadDefaults();

            // With no connected device, the defaults are applied as they are and nothing is read.
            if (Engine.GlobalStorageDevice == null || !Engine.GlobalStorageDevice.IsConnected)
            {
                ApplyConfig();
                return;
            }

            StorageManager.Instance.Exec(new StorageManager.IOOperation(loadData), null, StorageManager.IOType.Read);

            // Runs after Exec returns, so whatever loadData read is what gets applied.
            ApplyConfig();
        }

        private static void saveData(StorageContainer container, object parameters)
        {
            if (container == null)
                return;

            try
            {
                string finalPath = Path.Combine(container.Path, "config.xml");

                // A new document is built on each save, so the file is rewritten whole rather than
                // merged with its old contents.
                XmlDocument xmlDocument = new XmlDocument();

                SaveConfig(xmlDocument);

                xmlDocument.Save(finalPath);
            }
            catch
            {
            }
        }

        public static void SaveConfig()
        {
            GatherConfig();

            // Gathering happens now on the caller's thread. The file write is only queued at
            // normal priority, so it may finish later.
            StorageManager.Instance.Post(new StorageManager.IOOperation(saveData), null, StorageManager.IOType.Write, StorageManager.IOPriority.Normal);
        }

        private static void LoadConfig(XmlNode xn)
        {
            foreach (XmlNode childNode in xn.ChildNodes)
            {
                switch (childNode.Name)
                {
                    case SETTINGS:
                        LoadSettings(childNode);
                        break;
                }
            }
        }

        private static void SaveConfig(XmlDocument xd)
        {
            XmlNode root = xd.CreateElement(DATA);
            xd.AppendChild(root);

            SaveSettings(xd, root);
        }

        private const string DATA = "DATA";

        private const string SETTINGS = "SETTINGS";

        private const string LANGUAGE = "language";

        private const string SOUND_VOLUME = "sound_volume";

        private const string MUSIC_VOLUME = "music_volume";

        private const string HIGHSCORES_WARNING_SHOWN = "high_scores_warning";

        private const string VIBRATION_ENABLED = "vibration_enabled";

        /// <summary>
        /// Each value is parsed with the current field value passed in, which after LoadDefaults is
        /// that setting's default.
        /// </summary>
        private static void LoadSettings(XmlNode xn)
        {
            soundVolume = XmlHelper.ParseXMLFloatAttribute(xn, SOUND_VOLUME, soundVolume);
            musicVolume = XmlHelper.ParseXMLFloatAttribute(xn, MUSIC_VOLUME, musicVolume);

            language = XmlHelper.GetXMLAttribute(xn, LANGUAGE, language);

            highScoresWarningShown = XmlHelper.ParseXMLBoolAttribute(xn, HIGHSCORES_WARNING_SHOWN, highScoresWarningShown);

            vibrationEnabled = XmlHelper.ParseXMLBoolAttribute(xn, VIBRATION_ENABLED, vibrationEnabled);
        }

        private static void SaveSettings(XmlDocument xd, XmlNode xn)
        {
            XmlNode settingsNode = xd.CreateElement(SETTINGS);

            // The invariant culture always writes a decimal point, for example "0.6" and never
            // "0,6", so the file parses the same whatever the device's locale.
            XmlHelper.SetXMLAttribute(settingsNode, SOUND_VOLUME, soundVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat), xd);
            XmlHelper.SetXMLAttribute(settingsNode, MUSIC_VOLUME, musicVolume.ToString(System.Globalization.CultureInfo.InvariantCulture.NumberFormat), xd);

            XmlHelper.SetXMLAttribute(settingsNode, LANGUAGE, language, xd);

            XmlHelper.SetXMLAttribute(settingsNode, HIGHSCORES_WARNING_SHOWN, XmlHelper.GetBoolValue(highScoresWarningShown), xd);
            XmlHelper.SetXMLAttribute(settingsNode, VIBRATION_ENABLED, XmlHelper.GetBoolValue(vibrationEnabled), xd);

            xn.AppendChild(settingsNode);
        }
        
        #endregion

        #endregion
    }
}
