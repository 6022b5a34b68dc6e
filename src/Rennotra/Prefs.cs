/*
 * Holds static audio and vibration flags and helpers that store bool, double and DateTime values
 * in PlayerPrefs. Bools are kept as ints, while doubles and dates are kept as strings.
 * SaveGameSettings writes the shared flags and LoadGameSettings reads them back, and each flag
 * defaults to enabled when its key is absent.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Rennotra {
    public static class Prefs
    {
        public static float soundVolume = 1.0f;
        public static float musicVolume = 1.0f;
        public static bool soundEnabled = true;
        public static bool musicEnabled = true;

        static public System.DateTime TimeFromBinary(string sourceString)
        {
            // A missing key yields the current time, while a stored string that is not a whole
            // number makes Convert.ToInt64 throw.
            return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(sourceString, CurrentBinaryTimeString())));
        }

        static public string CurrentBinaryTimeString()
        {
            return DateTime.Now.ToBinary().ToString();
        }

        public static bool GetBool(string key, int defaultValue = 1)
        {
            return Math.Math.IntToBool(PlayerPrefs.GetInt(key, defaultValue));
        }

        public static double GetDouble(string key, double defaultValue = 0)
        {
            // The round-trip format in the invariant culture lets a saved double read back as the same
            // value under any locale.
            return double.Parse(PlayerPrefs.GetString(key, defaultValue.ToString("R", CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        }

        public static bool GetBool(string key, bool defaultValue = true)
        {
            return Math.Math.IntToBool(PlayerPrefs.GetInt(key, Math.Math.BoolToInt(defaultValue)));
        }
        public static void SetDouble(string key, double d)
        {
            PlayerPrefs.SetString(key, d.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetBool(string key, bool b)
        {
            PlayerPrefs.SetInt(key, Math.Math.BoolToInt(b));
        }

        /// <summary>
        /// Only stages the values; nothing here calls PlayerPrefs.Save, so writing them to disk
        /// relies on Unity's save at quit.
        /// </summary>
        public static void SaveGameSettings()
        {
            SetBool("SoundEnabled", soundEnabled);
            SetBool("MusicEnabled", musicEnabled);
            SetBool("AudioEnabled", Audio.enabled);
            SetBool("VibrationEnabled", Vibration.isEnabled);
        }

        public static void LoadGameSettings()
        {
            soundEnabled = GetBool("SoundEnabled", 1);
            musicEnabled = GetBool("MusicEnabled", 1);
            Audio.enabled = GetBool("AudioEnabled", 1);
            Vibration.isEnabled = GetBool("VibrationEnabled", 1);
        }
    };
}
