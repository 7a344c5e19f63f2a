using System;
using System.Drawing;
using System.IO;


namespace Docs.Excel
{
    public class ExcelCellHyperlink
    {
        private BasicExcelCell ParentCell;
        internal String _Link;
        internal String _Tooltip;
        internal String _Description;
        private TypeOfHyperlink _TypeLink;

        private readonly Byte[] _StreamVersion = new Byte[] { 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };

        private readonly Byte[] UrlMonikerGuid = new Byte[] { 224, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 };
        private readonly Byte[] FileMonikerGuid = new Byte[] { 3, 3, 0, 0, 0, 0, 0, 0, 192, 0, 0, 0, 0, 0, 0, 70 };

        internal ExcelCellHyperlink(BasicExcelCell Cell)
        {
            this.ParentCell = Cell;
        }

        public string Link
        {
            get
            {
                return _Link;
            }
            set
            {
                // Classification runs first because it may rewrite value, so the stored link and
                // the description use the rewritten text.
                _TypeLink = GetTypeOfHyperlink(ref value);
                _Link = value;
                // No link clears the cell value. Any other type makes the cell a hyperlink drawn
                // in palette color 4 with a single underline.
                if (_TypeLink == TypeOfHyperlink.NONE)
                    ParentCell.Value = null;
                else
                {
                    ParentCell.CellType = TypeOfCells.Hyperlink;
                    ParentCell.Style.Font._Color = ColorPalette.GetColor(4);
                    ParentCell.Style.Font._Underline = TypeOfUnderline.Single;
                }
                // A cell without a value shows the link text itself; otherwise the existing value
                // becomes the description.
                if (ParentCell.Value == null)
                    Description = value;
                else
                    _Description = ParentCell.Value.ToString();
            }
        }

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                // Writes the cell's _Value field directly rather than its Value property.
                _Description = value;
                ParentCell._Value = value;
            }
        }

        public string Tooltip
        {
            get
            {
                return _Tooltip;
            }
            set
            {
                // Length must be from 2 to 256 inclusive; a null value throws at Length.
                if (value.Length < 2 || value.Length > 256)
                    throw new Exception("Incorrect length of Help string. Length of Help string must be greater than or equal to 2 and less than or equal to 256.");
                _Tooltip = value;
            }
        }

        internal TypeOfHyperlink TypeOfLink
        {
            get
            {
                return this._TypeLink;
            }
            set
            {
                this._TypeLink = value;
            }
        }

        internal Byte[] StreamVersion
        {
            get
            {
                return this._StreamVersion;
            }
        }

        internal Byte[] MonikerGuid
        {
            get
            {
                // File paths are also classified as URL and so get the URL array; BOOKMARK and
                // NONE get the file array.
                if (this._TypeLink == TypeOfHyperlink.URL)
                    return this.UrlMonikerGuid;
                else
                    return this.FileMonikerGuid;
            }
        }

        internal TypeOfHyperlink GetTypeOfHyperlink(ref String Link)
        {
            if (Link != null)
            {
                if (Link != "")
                {
                    if ((Link.Length >= 7))
                    {
                        if (Link.Substring(0, 7) == "http://")
                        {
                            return TypeOfHyperlink.URL;
                        }
                        if (Link.Substring(0, 7) == "mailto:")
                            return TypeOfHyperlink.URL;
                    }
                    if (Link.Length >= 8)
                        if (Link.Substring(0, 8) == "https://")
                            return TypeOfHyperlink.URL;
                    if (Link.Length >= 4)
                        if (Link.Substring(0, 4) == "www.")
                        {
                            Link = Link.Insert(0, "http://");
                            return TypeOfHyperlink.URL;
                        }
                    // When the sheet part before '!' starts with a quote, its first and last
                    // characters are removed, so 'My Sheet'!A1 matches a sheet named My Sheet.
                    String[] _SheetsNames = this.ParentCell.ParentWsheet.ParentWbook.Worksheets.Names;
                    String[] _StrArray = Link.Split('!');
                    String _LinkWSheetTrim = _StrArray[0];
                    if (_LinkWSheetTrim[0] == '\'')
                    {
                        _LinkWSheetTrim = _LinkWSheetTrim.Remove(0, 1);
                        _LinkWSheetTrim = _LinkWSheetTrim.Remove(_LinkWSheetTrim.Length - 1);
                    }
                    for (int i = 0; i < _SheetsNames.Length; i++)
                        if (_LinkWSheetTrim == _SheetsNames[i])
                            return TypeOfHyperlink.BOOKMARK;
                    // Text with no extension, such as a bare host name, returns URL unchanged.
                    if (Path.GetExtension(Link).Length > 0)
                    {
                        if (Link.Length >= 4)
                        {
                            // A link starting with a logical drive root such as "C:\", or "/" under
                            // Mono, is kept as it is.
                            String[] _DriveLogNames = Directory.GetLogicalDrives();
                            String _Drive = Link.Substring(0, 3);
                            _Drive = _Drive.ToUpper();
                            for (int i = 0; i < _DriveLogNames.Length; i++)
                                if (_Drive.StartsWith(_DriveLogNames[i]))
                                    return TypeOfHyperlink.URL;
                        }
                        // A relative path is resolved against the current directory: each '..'
                        // drops one trailing directory, and that many leading link parts are
                        // skipped. With C:\a\b and ../x.xls, this builds C:\a\x.xls.
                        String _CurrentPath = Directory.GetCurrentDirectory();
                        String[] _LinkParts = Link.Split('/');
                        String[] _CurrentPathParts = _CurrentPath.Split('\\');
                        int _PointsCount = 0;
                        for (int i = 0; i < _LinkParts.Length; i++)
                            if (_LinkParts[i] == "..")
                                _PointsCount++;
                        Link = "";
                        for (int i = 0; i < _CurrentPathParts.Length - _PointsCount; i++)
                            Link = Link + _CurrentPathParts[i] + @"\";
                        for (int i = _PointsCount; i < _LinkParts.Length; i++)
                        {
                            Link = Link + _LinkParts[i];
                            Link = Link + @"\";
                        }
                        // Removes the trailing backslash the loop leaves after the last part.
                        Link = Link.Substring(0, Link.Length - 1);
                        return TypeOfHyperlink.URL;
                    }
                    else
                        return TypeOfHyperlink.URL;
                }
                else
                    return TypeOfHyperlink.NONE;
            }
            else
                return TypeOfHyperlink.NONE;

        }

    }
}
