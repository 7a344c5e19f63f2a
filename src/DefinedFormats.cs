/*
 * Supplies ready-made number, currency, date, time, percentage, fraction, exponential and text
 * format strings as static properties. Currency and Financial are the only ones not returning a
 * fixed literal. They build their string from the current thread culture on every read, so the
 * result can differ between threads or after the culture changes.
 */
using System;
using System.Globalization;

namespace Docs.Excel
{
    /// <summary>
    /// Instances carry no state; every member is static and read through the type name.
    /// </summary>
    public class DefinedFormats
    {
        /// <summary>
        /// 0,00
        /// </summary>
        public static String Numerical
        {
            get { return "0,00"; }
        }

        /// <summary>
        /// # ##0,00
        /// </summary>
        public static String NumericalWithDivided
        {
            get { return "# ##0,00"; }
        }

        /// <summary>
        /// # ##0,00+кодовое_обозначения_валюты_для_страны 
        /// </summary>
        public static String Currency
        {
            get
            {
                // Built as "# ##0" + decimal separator + "00" + currency symbol. Under en-US this
                // gives "# ##0.00$"; under a culture using ',' and '€' it gives "# ##0,00€".
                CultureInfo CurInfo = System.Globalization.CultureInfo.CurrentCulture;
                String currency = "# ##0" + CurInfo.NumberFormat.NumberDecimalSeparator.ToString()
                    + "00" + CurInfo.NumberFormat.CurrencySymbol;
                return currency;
            }
        }

        /// <summary>
        /// # ##0,00$
        /// </summary>
        public static String CurrencyDollar
        {
            // Fixed literal with a comma separator and a dollar sign, independent of the current
            // culture, unlike Currency.
            get { return "# ##0,00$"; }
        }

        /// <summary>
        /// # ##0,00 + кодовое_обозначения_валюты_для_страны 
        /// </summary>
        public static String Financial
        {
            get
            {
                // Builds exactly the same string as Currency from the same culture data; the two
                // properties differ only in name.
                CultureInfo CurInfo = System.Globalization.CultureInfo.CurrentCulture;
                String currency = "# ##0" + CurInfo.NumberFormat.NumberDecimalSeparator
                    + "00" + CurInfo.NumberFormat.CurrencySymbol;
                return currency;
            }
        }

        /// <summary>
        /// # ##0,00$
        /// </summary>
        public static String FinancicalDollar
        {
            get { return "# ##0,00$"; }
        }

        /// <summary>
        /// ММ.ДД
        /// </summary>
        public static String Data_Month_Day_One
        {
            get { return "MM.dd"; }
        }

        /// <summary>
        /// МММ.ДД напр. JAN.01
        /// </summary>
        public static String Data_Month_Day_Two
        {
            get { return "MMM.dd"; }
        }

        /// <summary>
        /// ММ.ДД.ГГ
        /// </summary>
        public static String DataFullOne
        {
            get { return "MM.dd.yy"; }
        }

        /// <summary>
        /// ММ.ДД.ГГГГ
        /// </summary>       
        public static String DataFullTwo
        {
            get { return "MM.dd.yyyy"; }
        }

        /// <summary>
        /// МММ.ДД.ГГГГ
        /// </summary>
        public static String DataFullThree
        {
            get { return "MMM.dd.yyyy"; }
        }

        /// <summary>
        /// ч:мм АМ/ПМ
        /// </summary>
        public static String Time_AMPM_One
        {
            get { return "h:mm AM/PM"; }
        }

        /// <summary>
        /// ч:мм:сс АМ/ПМ
        /// </summary>
        public static String Time_AMPM_Two
        {
            get { return "h:mm:ss AM/PM"; }
        }

        /// <summary>
        /// чч:мм
        /// </summary>
        public static String Time_24Hour_One
        {
            get { return "hh:mm"; }
        }

        /// <summary>
        /// чч:мм:сс
        /// </summary>
        public static String Time_24Hour_Two
        {
            get { return "hh:mm:ss"; }
        }

        /// <summary>
        /// ММ.ДД.ГГ ч:мм
        /// </summary>
        public static String Date_Time
        {
            get { return "MM.DD.YY h:mm"; }
        }

        /// <summary>
        /// 0%
        /// </summary>
        public static String Percentage
        {
            get { return "0%"; }
        }

        /// <summary>
        /// 0.00%
        /// </summary>
        public static String PercentageWithDivided
        {
            get { return "0.00%"; }
        }

        /// <summary>
        /// # ?/?
        /// </summary>
        public static String SimpleFraction
        {
            // In the fraction formats each ? is one digit place, so "# ??/??" allows numerators
            // and denominators of up to two digits.
            get { return "# ?/?"; }
        }

        /// <summary>
        /// # ??/??
        /// </summary> 
        public static String TwoNumberFraction
        {
            get { return "# ??/??"; }
        }

        /// <summary>
        /// # ???/???
        /// </summary>
        public static String TreeNumberFraction
        {
            get { return "# ???/???"; }
        }

        /// <summary>
        /// 0.00E+00
        /// </summary>
        public static String Exponential
        {
            get { return "0.00E+00"; }
        }

        /// <summary>
        /// @
        /// </summary>
        public static String Textual
        {
            // The @ format shows the cell value as plain text.
            get { return "@"; }
        }
    }
}
