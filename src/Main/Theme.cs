using System;
using System.ComponentModel;
using System.Drawing;

namespace IxroNix.Control.Main
{
    /// <summary>
    /// The colour theme of the machine's screens; ThemeChage is raised when it changes.
    /// </summary>
    public static class BaseTheme
    {
        public enum ThemeType
        {
            Dark,
            Light
        }

        public static event Action<ThemeType> ThemeChage;

        private static ThemeType _currTheme = ThemeType.Dark;

        public static ThemeType CurrTheme
        {
            get { return _currTheme; }
            set
            {
                _currTheme = value;
                ThemeChage?.Invoke(value);
            }
        }

        public static Color FormBackColor => CurrTheme == ThemeType.Dark ? Color.FromArgb(40, 40, 40) : SystemColors.Control;

        public static Color FormForeColor => CurrTheme == ThemeType.Dark ? Color.White : SystemColors.ControlText;
    }

    public static class Base
    {
        public static bool IsDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;
    }

    public static class Language
    {
        /// <summary>
        /// "中文" shows the screens' texts in Chinese; any other value in English.
        /// </summary>
        public static string CurrentLanguage = "中文";
    }
}
