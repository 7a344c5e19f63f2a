/*
 * Holds a process-wide table of indexed colors and a second table of theme colors, both filled by
 * InitPalette. InitPalette must run before any other member except TintCorrection, because they
 * all read or write the static lists, which stay null until then. Named properties and GetColor
 * read entries by key, and GetIdColor maps a Color back to a key. For a color that is not in the
 * table, GetIdColor falls back to ReplaceColor, which picks the nearest entry among keys 8–63 by
 * CIEDE2000 distance (XYZColor, CIELabColor, delta_E_2000, CieLab2Hue). Theme entries can be read
 * and overwritten, and any color can be lightened or darkened with TintCorrection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Docs.Excel
{
    /// <summary>
    /// Declared abstract although every member is static, so it cannot be instantiated directly and
    /// is used only through the type name.
    /// </summary>
    public abstract class ColorPalette
    {
        /// <summary>
        /// Indexed colors keyed by a 16-bit code; after InitPalette it holds 73 entries: keys 0–65,
        /// 67, 77–81 and 32767. Being a SortedList, its Keys and Values are in ascending key order,
        /// which GetColorFromIndex and GetIdColor rely on when they work by position.
        /// </summary>
        private static SortedList<Int16, Color> Palette;
        /// <summary>
        /// Theme colors keyed 0–11 after InitPalette; ReplaceThemeColor can overwrite them or add
        /// keys, and because the list is static every later caller sees the change.
        /// </summary>
        private static SortedList<Int16, Color> ThemeColor;

        /// <summary>
        /// Becomes true only once InitPalette has filled both lists; no member here reads it, so
        /// any check before first use lies with callers.
        /// </summary>
        internal static bool IsInitialized = false;

        /// <summary>
        /// Creates both lists anew on every call, so any ReplaceThemeColor changes are lost when it
        /// runs again. The capacities 73 and 12 equal the number of entries added, so neither list
        /// has to grow.
        /// </summary>
        internal static void InitPalette()
        {
            //Инициализация статичной палитры офисом;
            Palette = new SortedList<short, Color>(73);
            ThemeColor = new SortedList<short, Color>(12);

            // первая половина палитры не изменяется никогда!
            Palette[0] = Color.Black;
            Palette[1] = Color.White;
            Palette[2] = Color.Red;
            Palette[3] = Color.Lime;
            Palette[4] = Color.Blue;
            Palette[5] = Color.Yellow;
            Palette[6] = Color.Magenta;
            Palette[7] = Color.Cyan;

            Palette[8] = Color.FromArgb(255, 0, 0, 0);
            Palette[9] = Color.FromArgb(255, 255, 255, 255);
            Palette[10] = Color.FromArgb(255, 255, 0, 0);
            Palette[11] = Color.FromArgb(255, 0, 255, 0);
            Palette[12] = Color.FromArgb(255, 0, 0, 255);
            Palette[13] = Color.FromArgb(255, 255, 255, 0);
            Palette[14] = Color.FromArgb(255, 255, 0, 255);
            Palette[15] = Color.FromArgb(255, 0, 255, 255);

            Palette[16] = Color.FromArgb(255, 128, 0, 0);
            Palette[17] = Color.FromArgb(255, 0, 128, 0);
            Palette[18] = Color.FromArgb(255, 0, 0, 128);
            Palette[19] = Color.FromArgb(255, 128, 128, 0);
            Palette[20] = Color.FromArgb(255, 128, 0, 128);
            Palette[21] = Color.FromArgb(255, 0, 128, 128);
            Palette[22] = Color.FromArgb(255, 192, 192, 192);
            Palette[23] = Color.FromArgb(255, 128, 128, 128);

            Palette[24] = Color.FromArgb(255, 153, 153, 255);
            Palette[25] = Color.FromArgb(255, 153, 51, 102);

            Palette[26] = Color.FromArgb(255, 255, 255, 204);
            Palette[27] = Color.FromArgb(255, 204, 255, 255);
            Palette[28] = Color.FromArgb(255, 102, 0, 102);
            Palette[29] = Color.FromArgb(255, 255, 128, 128);
            Palette[30] = Color.FromArgb(255, 0, 102, 204);
            Palette[31] = Color.FromArgb(255, 204, 204, 255);
            Palette[32] = Color.FromArgb(255, 0, 0, 128);
            Palette[33] = Color.FromArgb(255, 255, 0, 255);

            Palette[34] = Color.FromArgb(255, 255, 255, 0);
            Palette[35] = Color.FromArgb(255, 0, 255, 255);
            Palette[36] = Color.FromArgb(255, 128, 0, 128);
            Palette[37] = Color.FromArgb(255, 128, 0, 0);

            Palette[38] = Color.FromArgb(255, 0, 128, 128);
            Palette[39] = Color.FromArgb(255, 0, 0, 255);
            Palette[40] = Color.FromArgb(255, 0, 204, 255);
            Palette[41] = Color.FromArgb(255, 204, 255, 255);
            Palette[42] = Color.FromArgb(255, 204, 255, 204);

            Palette[43] = Color.FromArgb(255, 255, 255, 153);
            Palette[44] = Color.FromArgb(255, 153, 204, 255);
            Palette[45] = Color.FromArgb(255, 255, 153, 204);
            Palette[46] = Color.FromArgb(255, 204, 153, 255);
            Palette[47] = Color.FromArgb(255, 255, 204, 153);

            Palette[48] = Color.FromArgb(255, 51, 102, 255);
            Palette[49] = Color.FromArgb(255, 51, 204, 204);
            Palette[50] = Color.FromArgb(255, 153, 204, 0);
            Palette[51] = Color.FromArgb(255, 255, 204, 0);

            Palette[52] = Color.FromArgb(255, 255, 153, 0);
            Palette[53] = Color.FromArgb(255, 255, 102, 0);
            Palette[54] = Color.FromArgb(255, 102, 102, 153);
            Palette[55] = Color.FromArgb(255, 150, 150, 150);

            Palette[56] = Color.FromArgb(255, 0, 51, 102);
            Palette[57] = Color.FromArgb(255, 51, 153, 102);
            Palette[58] = Color.FromArgb(255, 0, 51, 0);
            Palette[59] = Color.FromArgb(255, 51, 51, 0);

            Palette[60] = Color.FromArgb(255, 153, 51, 0);
            Palette[61] = Color.FromArgb(255, 153, 51, 102);
            Palette[62] = Color.FromArgb(255, 51, 51, 153);
            Palette[63] = Color.FromArgb(255, 51, 51, 51);

            // изменяется по усмотрению системных установок 
            Palette[64] = Color.FromKnownColor(KnownColor.ActiveBorder);
            Palette[65] = Color.FromKnownColor(KnownColor.Window);
            Palette[67] = Color.FromKnownColor(KnownColor.WindowFrame);
            Palette[77] = Color.FromKnownColor(KnownColor.ControlText);
            Palette[78] = Color.FromKnownColor(KnownColor.Control);
            Palette[79] = Color.FromKnownColor(KnownColor.Black);
            Palette[80] = Color.FromKnownColor(KnownColor.Info);
            Palette[81] = Color.FromKnownColor(KnownColor.InfoText);
            Palette[32767] = Color.FromKnownColor(KnownColor.WindowText);

            // Инициализация палитры цветов темы офиса

            ThemeColor[0] = Color.FromKnownColor(KnownColor.Window);
            ThemeColor[1] = Color.FromKnownColor(KnownColor.WindowText);

            ThemeColor[2] = Color.FromArgb(255, 238, 236, 225);
            ThemeColor[3] = Color.FromArgb(255, 31, 73, 125);
            ThemeColor[4] = Color.FromArgb(255, 79, 129, 189);
            ThemeColor[5] = Color.FromArgb(255, 192, 80, 77);
            ThemeColor[6] = Color.FromArgb(255, 155, 187, 89);
            ThemeColor[7] = Color.FromArgb(255, 128, 100, 162);
            ThemeColor[8] = Color.FromArgb(255, 75, 172, 198);
            ThemeColor[9] = Color.FromArgb(255, 247, 150, 70);

            ThemeColor[10] = Color.FromArgb(255, 0, 0, 255);
            ThemeColor[11] = Color.FromArgb(255, 128, 0, 128);
            // Set last so that it reports true only after both lists are complete.
            IsInitialized = true;
        }


        /// <summary>
        /// Черный - Black;
        /// </summary>
        public static Color Black
        {
            // Each named color property reads a fixed key starting at 8, so it returns the
            // FromArgb entries rather than the known-color ones at 0–7. Reading any of them before
            // InitPalette throws, because Palette is still null.
            get { return Palette[8]; }
        }

        /// <summary>
        /// Белый - White;
        /// </summary>
        public static Color White
        {
            get { return Palette[9]; }
        }

        /// <summary>
        /// Красный - Red;
        /// </summary>
        public static Color Red
        {
            get { return Palette[10]; }
        }

        /// <summary>
        /// Ярко-Зелёный - BrightGreen;
        /// </summary>
        public static Color BrightGreen
        {
            get { return Palette[11]; }
        }

        /// <summary>
        /// Синий - Blue;
        /// </summary>
        public static Color Blue
        {
            get { return Palette[12]; }
        }

        /// <summary>
        /// Желтый - Yellow;
        /// </summary>
        public static Color Yellow
        {
            get { return Palette[13]; }
        }

        /// <summary>
        /// Малиновый - Magenta;
        /// </summary>
        public static Color Magenta
        {
            get { return Palette[14]; }
        }

        /// <summary>
        /// Бирюзовый - Turquoise;
        /// </summary>
        public static Color Turquoise
        {
            get { return Palette[15]; }
        }

        /// <summary>
        /// Темно-Красный - DarkRed;
        /// </summary>
        public static Color DarkRed
        {
            get { return Palette[16]; }
        }

        /// <summary>
        /// Зелёный - Green;
        /// </summary>
        public static Color Green
        {
            get { return Palette[17]; }
        }

        /// <summary>
        /// Темно-Синий - DarkBlue;
        /// </summary>
        public static Color DarkBlue
        {
            get { return Palette[18]; }
        }

        /// <summary>
        /// Темно-Желтый - DarkYellow;
        /// </summary>
        public static Color DarkYellow
        {
            get { return Palette[19]; }
        }

        /// <summary>
        /// Фиолетовый - Violet;
        /// </summary>
        public static Color Violet
        {
            get { return Palette[20]; }
        }

        /// <summary>
        /// Сине-Зеленый - Teal;
        /// </summary>
        public static Color Teal
        {
            get { return Palette[21]; }
        }

        /// <summary>
        /// 25% Серый - Gray25;
        /// </summary>
        public static Color Gray25
        {
            get { return Palette[22]; }
        }

        /// <summary>
        /// 50% Серый - Gray50;
        /// </summary>
        public static Color Gray50
        {
            get { return Palette[23]; }
        }

        /// <summary>
        /// Сине-Сиреневый - Periwinkle;
        /// </summary>
        public static Color Periwinkle
        {
            get { return Palette[24]; }
        }

        /// <summary>
        /// Слива+ - PlumPlus;
        /// </summary>
        public static Color PlumPlus 
        {
            get { return Palette[25]; }
        }

        /// <summary>
        /// Слоновой кости - Ivory;
        /// </summary>
        public static Color Ivory
        {
            get { return Palette[26]; }
        }

        /// <summary>
        /// Ice - LiteTurquoise;
        /// </summary>
        public static Color LiteTurquoise
        {
            get { return Palette[27]; }
        }

        /// <summary>
        /// Темно-Фиолетовый - DarkPurple;
        /// </summary>
        public static Color DarkPurple
        {
            get { return Palette[28]; }
        }

        /// <summary>
        /// Коралловый - Coral;
        /// </summary>
        public static Color Coral
        {
            get { return Palette[29]; }
        }

        /// <summary>
        /// Ocean - OceanBlue;
        /// </summary>
        public static Color OceanBlue
        {
            get { return Palette[30]; }
        }

        /// <summary>
        /// Ледяной - IceBlue;
        /// </summary>
        public static Color IceBlue
        {
            get { return Palette[31]; }
        }

        /// <summary>
        /// Темно-Синий+ - DarkBluePlus;
        /// </summary>
        public static Color DarkBluePlus
        {
            get { return Palette[32]; }
        }

        /// <summary>
        /// Розовый+ - PinkPlus;
        /// </summary>
        public static Color PinkPlus
        {
            get { return Palette[33]; }
        }

        /// <summary>
        /// Желтый+ - YellowPlus;
        /// </summary>
        public static Color YellowPlus
        {
            get { return Palette[34]; }
        }

        /// <summary>
        /// Бирюза+ - TurquoisePlus;
        /// </summary>
        public static Color TurquoisePlus
        {
            get { return Palette[35]; }
        }

        /// <summary>
        /// Фиолетовый+ - VioletPlus;
        /// </summary>
        public static Color VioletPlus
        {
            get { return Palette[36]; }
        }

        /// <summary>
        /// Темно-Красный - DarkRedPlus;
        /// </summary> 
        public static Color DarkRedPlus
        {
            get { return Palette[37]; }
        }

        /// <summary>
        /// Сине_Зелёный+ - TealPlus;
        /// </summary>
        public static Color TealPlus
        {
            get { return Palette[38]; }
        }

        /// <summary>
        /// Синий+ - BluePlus;
        /// </summary>
        public static Color BluePlus
        {
            get { return Palette[39]; }
        }

        /// <summary>
        /// Неба - SkyBlue;
        /// </summary>
        public static Color SkyBlue
        {
            get { return Palette[40]; }
        }

        /// <summary>
        /// Бирюзовый - LightTurquoise;
        /// </summary>
        public static Color LightTurquoise
        {
            get { return Palette[41]; }
        }

        /// <summary>
        /// Светло-Зелёный - LightGreen;
        /// </summary>
        public static Color LightGreen
        {
            get { return Palette[42]; }
        }

        /// <summary>
        /// Светло-Желтый - LightYellow;
        /// </summary>
        public static Color LightYellow
        {
            get { return Palette[43]; }
        }

        /// <summary>
        /// Бледно-Синий - PaleBlue;
        /// </summary>
        public static Color PaleBlue
        {
            get { return Palette[44]; }
        }

        /// <summary>
        /// Розовый - Rose;
        /// </summary>
        public static Color Rose
        {
            get { return Palette[45]; }
        }

        /// <summary>
        /// Лавандовый - Lavender;
        /// </summary>
        public static Color Lavender
        {
            get { return Palette[46]; }
        }

        /// <summary>
        /// Загара - Tan;
        /// </summary>
        public static Color Tan
        {
            get { return Palette[47]; }
        }

        /// <summary>
        /// Светло-Синий - LightBlue;
        /// </summary>
        public static Color LightBlue
        {
            get { return Palette[48]; }
        }

        /// <summary>
        /// Аква - Aqua;
        /// </summary>
        public static Color Aqua
        {
            get { return Palette[49]; }
        }

        /// <summary>
        /// Лайм - Lime;
        /// </summary>
        public static Color Lime
        {
            get { return Palette[50]; }
        }

        /// <summary>
        /// Золотой - Gold;
        /// </summary>
        public static Color Gold
        {
            get { return Palette[51]; }
        }

        /// <summary>
        /// Светло-Оранжевый - LightOrange;
        /// </summary>
        public static Color LightOrange
        {
            get { return Palette[52]; }
        }

        /// <summary>
        /// Оранжевый - Orange;
        /// </summary>
        public static Color Orange
        {
            get { return Palette[53]; }
        }

        /// <summary>
        /// Сине-Серый - BlueGray;
        /// </summary>
        public static Color BlueGray
        {
            get { return Palette[54]; }
        }

        /// <summary>
        /// 40% Серый - Gray40;
        /// </summary>
        public static Color Gray40
        {
            get { return Palette[55]; }
        }

        /// <summary>
        /// Темная Бирюза - DarkTeal;
        /// </summary>
        public static Color DarkTeal
        {
            get { return Palette[56]; }
        }

        /// <summary>
        /// Морской Волны - SeaGreen;
        /// </summary>
        public static Color SeaGreen
        {
            get { return Palette[57]; }
        }

        /// <summary>
        /// Темно-Зелёный - DarkGreen;
        /// </summary>
        public static Color DarkGreen
        {
            get { return Palette[58]; }
        }

        /// <summary>
        /// Темное оливковое - OliveGreen;
        /// </summary>
        public static Color OliveGreen
        {
            get { return Palette[59]; }
        }

        /// <summary>
        /// Коричневый - Brown;
        /// </summary>
        public static Color Brown
        {
            get { return Palette[60]; }
        }

        /// <summary>
        /// Слива - Plum;
        /// </summary>
        public static Color Plum
        {
            get { return Palette[61]; }
        }

        /// <summary>
        /// Индиго - Indigo;
        /// </summary>
        public static Color Indigo
        {
            get { return Palette[62]; }
        }

        /// <summary>
        /// 80% Серый - Gray80;
        /// </summary>
        public static Color Gray80
        {
            get { return Palette[63]; }
        }

        /// <summary>
        /// Цвет активной рамки - KnownColor_ActiveBorder;
        /// </summary>
        public static Color KnownColor_ActiveBorder
        {
            // The key comes from ExcelColor; it must equal one of the keys InitPalette adds, or
            // the SortedList indexer throws KeyNotFoundException.
            get { return Palette[ExcelColor.Automatic]; }
        }

        /// <summary>
        /// Цвет окна - KnownColor_Window;
        /// </summary>
        public static Color KnownColor_Window
        {
            get { return Palette[ExcelColor.WindowBackground]; }
        }

        /// <summary>
        /// Цвет рамки окна - KnownColor_WindowFrame;
        /// </summary>
        public static Color KnownColor_WindowFrame
        {
            // Keys 67 and 77–81 are literals that match the system-color entries added by
            // InitPalette.
            get { return Palette[67]; }
        }

        /// <summary>
        /// Цвет текста элемента управления - KnownColor_ControlText;
        /// </summary>
        public static Color KnownColor_ControlText
        {
            get { return Palette[77]; }
        }

        /// <summary>
        /// Цвет элемента управления - KnownColor_Control;
        /// </summary>
        public static Color KnownColor_Control
        {
            get { return Palette[78]; }
        }

        /// <summary>
        /// Автоматический - KnownColor_Black;
        /// </summary>
        public static Color KnownColor_Black
        {
            get { return Palette[79]; }
        }

        /// <summary>
        /// Цвет всплывающей подсказки - KnownColor_Info;
        /// </summary>
        public static Color KnownColor_Info
        {
            get { return Palette[80]; }
        }

        /// <summary>
        /// Цвет текста всплывающей подсказки - KnownColor_InfoText;
        /// </summary>
        public static Color KnownColor_InfoText
        {
            get { return Palette[81]; }
        }

        /// <summary>
        /// Цвет текста окна - KnownColor_WindowText;
        /// </summary>
        public static Color KnownColor_WindowText
        {
            get { return Palette[ExcelColor.AutomaticFontColor]; }
        }

        /// <summary>
        /// Strict lookup: an unknown key raises a general Exception naming the key, in place of the
        /// SortedList's KeyNotFoundException. For example, GetColor(66) throws because InitPalette
        /// never adds key 66.
        /// </summary>
        internal static Color GetColor(Int16 keyColor)
        {

            if (!Palette.ContainsKey(keyColor))
                throw
                    new Exception("Incorrect index of color " + keyColor + ".");

            return Palette[keyColor];
        }

        /// <summary>
        /// Lenient lookup that does not throw once Palette is set. An existing key is returned
        /// directly; otherwise a value in 0–72 is used as a position in the key-ordered Values
        /// list, and anything else yields the entry at key 8.
        /// </summary>
        internal static Color GetColorFromIndex(Int16 indexColor)
        {
            // Example: 70 is not a key but is below 73, so Values[70] is returned. In ascending
            // order, positions 64–70 hold keys 64, 65, 67, 77, 78, 79 and 80, so the result is the
            // entry for key 80. A negative value, or one of 73 or more, gives Palette[8].
            if (Palette.ContainsKey(indexColor))
                return Palette[indexColor];

            else if (indexColor >= 0 && (int)indexColor < Palette.Values.Count)
                return Palette.Values[(int)indexColor];

            else
                return ColorPalette.Palette[8]; // черный цвет;
        }

        /// <summary>
        /// Maps a Color back to a Palette key. A color already in the palette is resolved directly.
        /// Any other color is first replaced by its nearest entry via ReplaceColor, and the lookup
        /// runs once more on that result. That result is itself a palette value, so the recursion
        /// ends at the second level.
        /// </summary>
        internal static short GetIdColor(Color userColor)
        {

            short idColor = -1;

            /* 
             примечание: из-за такой заковыки, когда ахренительно много цветов,
                а идентификаторов (кодов) к ним одного типа не хватает действовать теперь
                будем по-другому: проверяем входной цвет на принадлежность к имеющейся палитре. Палитра состоит из кодов цетов: 16-миричных и RGB. 
                Если цвет есть в палитре РГБ итэшник, выдаем найденный идентификатор (код) цвета. 
                Даже если файл эксель напихал в пищу ОСоБЕннО цветов, все равно мортал комбат
                мы победим - мы сравним представленный цвет с цветом оттуда и выдадим идентификатор сделав десериализацию.
            */

            if (ColorPalette.Palette.ContainsValue(userColor))
            {
                // ToArgb packs alpha, red, green and blue into one int; casting to uint lets the
                // switch use 0xAARRGGBB literals whose top bit is set.
                uint code = (uint)userColor.ToArgb();
                switch (code)
                {
                    // The eight primary ARGB values map to 8–15 even when the input is a
                    // known-color entry from keys 0–7. For example, Color.Red is found by
                    // ContainsValue at key 2 but returns 10, and the FromArgb duplicate at key 33
                    // (255, 0, 255) yields 14.
                    case 0xFF000000:
                        return 8;
                    case 0xFFFFFFFF:
                        return 9;
                    case 0xFFFF0000:
                        return 10;
                    case 0xFF00FF00:
                        return 11;
                    case 0xFF0000FF:
                        return 12;
                    case 0xFFFFFF00:
                        return 13;
                    case 0xFFFF00FF:
                        return 14;
                    case 0xFF00FFFF:
                        return 15;
                    default:
                        {
                            // Linear scan in ascending key order, so when one color sits under
                            // several keys the lowest key wins. FromArgb(255, 0, 0, 128) appears
                            // at 18 and 32 and yields 18.
                            IList<Color> clrVals = ColorPalette.Palette.Values;
                            IList<Int16> keyVals = ColorPalette.Palette.Keys;
                            Int16 I;
                            for (I = 0; I < clrVals.Count; I++)
                            {
                                if (clrVals[I] == userColor)
                                {
                                    idColor = keyVals[I];
                                    break;
                                }
                            }
                            break;
                        }
                }
            }
            else idColor = GetIdColor(ReplaceColor(userColor));

            return idColor;
        }

        /// <summary>
        /// Throws KeyNotFoundException for any key not present, which means outside 0–11 unless
        /// ReplaceThemeColor has added more.
        /// </summary>
        internal static Color GetThemeColor(Int16 Index)
        {
            return ThemeColor[Index];
        }

        /// <summary>
        /// The indexer setter overwrites an existing key or inserts a new one, so an index outside
        /// 0–11 extends the list rather than failing. The change lasts for all later GetThemeColor
        /// calls until InitPalette runs again.
        /// </summary>
        internal static void ReplaceThemeColor(Int16 index, Color actualColor)
        {
            ThemeColor[index] = actualColor;
        }

        /// <summary>
        /// Changes only the HSL luminosity and converts back through HSLColor's explicit
        /// conversion; a zero tint leaves the luminosity as it was.
        /// </summary>
        internal static Color TintCorrection(Color color, Double Tint)
        {
            const Byte WidthByte = 255;
            HSLColor hslColor = new HSLColor(color);
            // A negative tint darkens by scaling luminosity toward 0: a tint of −0.25 turns 100
            // into 75. A positive tint moves it toward 255 as L·(1−T) + 255·T: a tint of 0.5 turns
            // 100 into 50 + 127.5 = 177.5.
            if (Tint < 0)
                hslColor.Luminosity = hslColor.Luminosity * (1 + Tint);
            else if (Tint > 0)
                hslColor.Luminosity = (hslColor.Luminosity * (1 - Tint)) + (WidthByte - WidthByte * (1 - Tint));
            return (Color)hslColor;
        }

        /// <summary>
        /// Finds the palette color perceptually closest to any color. The input is converted to XYZ
        /// and then to CIE L*a*b* once, each candidate is converted the same way, and delta_E_2000
        /// scores every pair. It is public, unlike the other lookups, and it also needs InitPalette
        /// first.
        /// </summary>
        public static Color ReplaceColor(Color invalidateColor)
        {
            Double MinDistance = Double.MaxValue;
            Double deltaE;
            Int16 indexColor = 0;

            XYZColor sourceColor_xyzColor = new XYZColor(invalidateColor);
            CIELabColor sourceColor_cielabColor = new CIELabColor(sourceColor_xyzColor);
            XYZColor paletteColor_xyzColor;

            // Only keys 8–63 are candidates, so the result is always one of the fixed FromArgb
            // colors, never a known-color or system entry, and GetIdColor can resolve it.
            for (Int16 I = 8; I < 64; I++)
            {
                deltaE = Double.MaxValue;
                paletteColor_xyzColor = new XYZColor(ColorPalette.Palette[I]);
                deltaE = delta_E_2000(sourceColor_cielabColor, new CIELabColor(paletteColor_xyzColor));
                // Strict less-than keeps the first of equally close entries, so duplicates such as
                // keys 18 and 32 resolve to the lower key. If no score compares below
                // Double.MaxValue, indexColor stays 0 and Palette[0] is returned.
                if (deltaE < MinDistance)
                {
                    MinDistance = deltaE;
                    indexColor = I;
                }
            }
            return ColorPalette.Palette[indexColor];
        }

        /// <summary>
        /// Вычисляет DeltaE двух цветов по формуле CIE2000.
        /// </summary>
        /// <param name="cielab_1">координаты L*a*b* первого цвета</param>
        /// <param name="cielab_2">координаты L*a*b* второго цвета</param>
        /// <returns>DeltaE</returns>
        static Double delta_E_2000(CIELabColor cielab_1, CIELabColor cielab_2)
        {
            // Follows the CIEDE2000 steps. It rescales a* by chroma (G_factor), derives primed
            // chroma and hue, takes the lightness, chroma and hue differences, and divides each by
            // its weighting function. It then adds a rotation term coupling the chroma and hue
            // differences. Two identical coordinate sets give exactly 0.
            Double
                sqrter,
                nDeltaL,
                Lprime,
                C_1,
                C_2,
                C_avg,
                aprime_1,
                aprime_2,
                ExponC_0,
                G_factor,
                Delta_Cprime,
                CprimeAvg,
                SqrtExponCprime_0,
                ExponCprime_0,
                hprime_1,
                hprime_2,
                hsum,
                hprime_avg,
                T_factor,
                Delta_hprime,
                nLenthtCorr,
                nCromaDeltaH,
                nHueDeltaH;

            // 25⁷ is the constant used in the G factor; the rotation weight further down
            // recomputes the same value inline.
            Double AvgCPower_7 = Math.Pow(
                (Double)25,
                (Double)7);

            Double AvgCPower_7_Temp;

            // The a* squares feed only the first chroma estimate. The b* squares are reused after
            // a* is rescaled, since G_factor changes a* but not b*.
            Double nDenom = (cielab_1.CIE_a
                * cielab_1.CIE_a);

            Double nDenom_1 = (cielab_1.CIE_b
                * cielab_1.CIE_b);

            Double nDenom_2 = (cielab_2.CIE_a
                * cielab_2.CIE_a);

            Double nDenom_3 = (cielab_2.CIE_b
                * cielab_2.CIE_b);

            Double W_L = 1;
            Double W_C = 1;
            Double W_H = 1;

            C_1 = Math.Sqrt(nDenom + nDenom_1);

            C_2 = Math.Sqrt(nDenom_2 + nDenom_3);

            C_avg = (C_1 + C_2) / 2;

            AvgCPower_7_Temp = Math.Pow(
                C_avg,
                7);

            // G grows as average chroma falls. C_avg 0 gives 0.5, and C_avg 25 gives 0.5·(1 −
            // √0.5) ≈ 0.146, so a* of near-neutral colors is stretched by up to 1.5.
            G_factor = 0.5 * (1 - Math.Sqrt(AvgCPower_7_Temp / (AvgCPower_7_Temp + AvgCPower_7)));

            aprime_1 = (1 + G_factor) * cielab_1.CIE_a;

            aprime_2 = (1 + G_factor) * cielab_2.CIE_a;

            // Chroma is recomputed from the rescaled a*. This replaces the first C_1 and C_2,
            // which served only to form C_avg.
            C_1 = Math.Sqrt((aprime_1 * aprime_1) + nDenom_1);

            C_2 = Math.Sqrt((aprime_2 * aprime_2) + nDenom_3);

            hprime_1 = CieLab2Hue(aprime_1, cielab_1.CIE_b);

            hprime_2 = CieLab2Hue(aprime_2, cielab_2.CIE_b);

            // Every difference is taken as second minus first.
            nDeltaL = cielab_2.CIE_L - cielab_1.CIE_L;

            Delta_Cprime = C_2 - C_1;

            // If either chroma is 0 the hue is undefined, so the hue difference is taken as 0.
            if (C_1 * C_2 == 0)
            {
                Delta_hprime = 0;
            }
            else
            {
                sqrter = hprime_2 - hprime_1;
                // Rounding to 12 decimals makes a difference that is 180 only up to floating-point
                // error take the ≤180 branch. Other differences are wrapped into −180..180: hues
                // 350 and 10 give −340, which becomes +20.
                sqrter = Math.Round(sqrter, 12);
                if (Math.Abs(sqrter) <= 180)
                {
                    Delta_hprime = hprime_2 - hprime_1;
                }
                else
                {
                    if (sqrter > 180)
                    {
                        Delta_hprime = hprime_2 - hprime_1 - 360;
                    }
                    else
                    {
                        Delta_hprime = hprime_2 - hprime_1 + 360;
                    }
                }
            }

            // Turns the angular difference into a hue difference on the chroma scale, ΔH =
            // 2·√(C1·C2)·sin(Δh/2). MathUtilities.deg2rad is applied because Math.Sin takes
            // radians.
            Delta_hprime = 2 * Math.Sqrt(C_1 * C_2) * Math.Sin(MathUtilities.deg2rad(Delta_hprime / 2));

            Lprime = (cielab_1.CIE_L + cielab_2.CIE_L) / 2;

            CprimeAvg = (C_1 + C_2) / 2;

            hsum = hprime_1 + hprime_2;

            // With a zero chroma the plain hue sum is kept. Otherwise the sum is shifted by 360
            // when the hues are more than 180 apart, then halved. For hues 350 and 10, the sum 360
            // is not below 360, so it becomes 0 and the mean hue is 0, not 180.
            if (C_1 * C_2 == 0)
            {
                hprime_avg = hsum;
            }
            else
            {
                nDenom = Math.Abs(Math.Round(hprime_1 - hprime_2, 12));

                if (nDenom > 180)
                {
                    if (hsum < 360)
                    {
                        hprime_avg = hsum + 360;
                    }
                    else
                    {
                        hprime_avg = hsum - 360;
                    }
                }
                else
                {
                    hprime_avg = hsum;
                }

                hprime_avg = hprime_avg / 2;
            }

            // Hue-dependent factor T used by the hue weighting; it stays near 1 and varies with
            // the mean hue.
            T_factor = 1
                - 0.17 *
                Math.Cos(MathUtilities.deg2rad(hprime_avg - 30))
                + 0.24 *
                Math.Cos(MathUtilities.deg2rad(2 * hprime_avg))
                + 0.32 *
                Math.Cos(MathUtilities.deg2rad(3 * hprime_avg + 6))
                - 0.2 *
                Math.Cos(MathUtilities.deg2rad(4 * hprime_avg - 63));

            // Δθ = 30·exp(−((h̄ − 275)/25)²) degrees: 30 when the mean hue is 275 and close to 0
            // far from it.
            sqrter = (hprime_avg - 275) / 25;

            ExponC_0 = 30 * Math.Exp(-1 * (sqrter * sqrter));

            AvgCPower_7_Temp = Math.Pow(
                CprimeAvg,
                7);

            // R_C = 2·√(C̄⁷/(C̄⁷ + 25⁷)) from the primed mean chroma; it is 0 for neutral colors,
            // so the rotation term vanishes there.
            SqrtExponCprime_0 = 2 * Math.Sqrt(AvgCPower_7_Temp / (AvgCPower_7_Temp + Math.Pow(25, 7)));

            sqrter = Lprime - 50;

            // Lightness weight S_L = 1 + 0.015·(L̄−50)²/√(20+(L̄−50)²): 1 at L̄ = 50 and about
            // 1.75 at L̄ = 100.
            nLenthtCorr = 1 + 0.015 * (sqrter * sqrter) / Math.Sqrt(20 + sqrter * sqrter);

            // The chroma and hue weights grow with mean chroma, so the same raw difference counts
            // for less between saturated colors.
            nCromaDeltaH = 1 + 0.045 * CprimeAvg;

            nHueDeltaH = 1 + 0.015 * CprimeAvg * T_factor;

            // Rotation term R_T = −sin(2Δθ)·R_C, with the doubled angle converted from degrees
            // first.
            ExponCprime_0 = -Math.Sin(MathUtilities.deg2rad(2 * ExponC_0)) * SqrtExponCprime_0;

            // W_L, W_C and W_H are all 1, so each difference is divided only by its weighting
            // function.
            nDeltaL /= W_L * nLenthtCorr;
            Delta_Cprime /= W_C * nCromaDeltaH;
            Delta_hprime /= W_H * nHueDeltaH;

            // Euclidean length of the three weighted differences plus the cross term R_T·ΔC·ΔH.
            Double result = Math.Sqrt(
                nDeltaL * nDeltaL +
                Delta_Cprime * Delta_Cprime +
                Delta_hprime * Delta_hprime +
                ExponCprime_0 * Delta_Cprime * Delta_hprime);

            return result;
        }

        /// <summary>
        /// Returns the hue angle of (a, b) in degrees within [0, 360), measured from +a toward +b.
        /// Points on an axis are answered directly, which avoids dividing by zero in b / a; a = b =
        /// 0 returns 0.
        /// </summary>
        private static double CieLab2Hue(Double a, Double b)
        {

            Double NULL_ = 0;
            Double halfTurn = 180;
            Double rZ = 0;

            if ((a >= NULL_) && (b == NULL_))
            {
                return (NULL_);
            }
            else if ((a < NULL_) && (b == NULL_))
            {
                return (halfTurn);
            }
            else if ((a == NULL_) && (b > NULL_))
            {
                return (90.0);
            }
            else if ((a == NULL_) && (b < NULL_))
            {
                return (270.0);
            }
            else if ((a > NULL_) && (b > NULL_))
            {
                // Math.Atan only gives −90..90, so an offset puts the angle in its quadrant: (1,
                // 1) → 45 + 0, (−1, 1) → −45 + 180 = 135, (−1, −1) → 45 + 180 = 225, (1, −1) → −45
                // + 360 = 315.
                rZ = 0.0;
            }
            else if ((a < NULL_))
            {
                rZ = 180.0;
            }
            else if ((a > NULL_) && (b < NULL_))
            {
                rZ = 360.0;
            }

            // rad2deg turns Atan's radians into degrees before the quadrant offset is added.
            return MathUtilities.rad2deg(Math.Atan(b / a)) + rZ;
        }

    }
}
