/*
 * Captures a cell hyperlink's target, description and tooltip in a small value type.
 */
using Docs.Excel.Converting.Rendering;

namespace Docs.Excel.Converting
{
  internal struct Hyperlink
  {
    internal string link;
    internal string descriptor;
    internal string title;
    internal Hyperlink(ExcelCellHyperlink hyperlink)
    {
      // Any link type other than URL gets the placeholder target "#" instead of its own link.
      if (hyperlink.TypeOfLink == TypeOfHyperlink.URL)
        link = hyperlink.Link;
      else
        link = "#";
      descriptor = hyperlink.Description;
      title = hyperlink.Tooltip;
    }
  }
}
