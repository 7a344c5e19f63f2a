namespace Docs.Excel 
{ 
    /// <summary>

    /// Namespace, relationship and content type URIs of Open XML packages.

    /// </summary>

    internal class UriContentType 
    { 
        /// <summary>

        /// a

        /// </summary>

        internal const string ATTRIBUTE_A = "http://schemas.openxmlformats.org/drawingml/2006/main";
        /// <summary>

        /// m

        /// </summary>

        internal const string ATTRIBUTE_M = "http://schemas.openxmlformats.org/officeDocument/2006/math";
        /// <summary>

        /// o

        /// </summary>

        internal const string ATTRIBUTE_O = "urn:schemas-microsoft-com:office:office";
        /// <summary>

        /// PIC

        /// </summary>

        internal const string ATTRIBUTE_PIC = "http://schemas.openxmlformats.org/drawingml/2006/picture";
        /// <summary>

        /// r

        /// </summary>

        internal const string ATTRIBUTE_R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        /// <summary>
        /// XML namespace of the schema library part.
        /// </summary>
        internal const string ATTRIBUTE_S1 = "http://schemas.openxmlformats.org/schemaLibrary/2006/main";
        /// <summary>

        /// v

        /// </summary>

        internal const string ATTRIBUTE_V = "urn:schemas-microsoft-com:vml";
        /// <summary>

        /// ve

        /// </summary>

        internal const string ATTRIBUTE_VE = "http://schemas.openxmlformats.org/markup-compatibility/2006";
        /// <summary>

        /// w10

        /// </summary>

        internal const string ATTRIBUTE_W10 = "urn:schemas-microsoft-com:office:word";
        /// <summary>

        /// wne

        /// </summary>

        internal const string ATTRIBUTE_WNE = "http://schemas.microsoft.com/office/word/2006/wordml";
        /// <summary>

        /// wp

        /// </summary>

        internal const string ATTRIBUTE_WP = "http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";
        /// <summary>

        /// chart

        /// </summary>

        internal const string RELATIONSHIP_CHARS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
        /// <summary>

        /// comments

        /// </summary>

        internal const string RELATIONSHIP_COMMENTS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
        /// <summary>

        /// drawing

        /// </summary>

        internal const string RELATIONSHIP_DRAWING = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
        /// <summary>

        /// footer

        /// </summary>

        internal const string RELATIONSHIP_FOOTER = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer";
        /// <summary>

        /// footnotes

        /// </summary>

        internal const string RELATIONSHIP_FOOTNOTES = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";
        /// <summary>

        /// header

        /// </summary>

        internal const string RELATIONSHIP_HEADER = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/header";
        /// <summary>

        /// hyperlink

        /// </summary>

        internal const string RELATIONSHIP_HYPERLINK = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
        /// <summary>

        /// numbering

        /// </summary>

        internal const string RELATIONSHIP_NUMBERING = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";
        /// <summary>

        /// image

        /// </summary>

        internal const string RELATIONSHIP_IMAGE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        /// <summary>

        /// printerSettings

        /// </summary>

        internal const string RELATIONSHIP_PRINTER_SETTINGS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";
        /// <summary>

        /// settings

        /// </summary>

        internal const string RELATIONSHIP_SETTINGS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";
        /// <summary>

        /// sharedStrings

        /// </summary>

        internal const string RELATIONSHIP_SHARED_STRINGS = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
        /// <summary>

        /// styles

        /// </summary>

        internal const string RELATIONSHIP_STYLE = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
        /// <summary>

        /// theme

        /// </summary>

        internal const string RELATIONSHIP_THEME = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
        /// <summary>

        /// vmlDrawing

        /// </summary>

        internal const string RELATIONSHIP_VML = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
        /// <summary>

        /// officeDocument

        /// </summary>

        internal const string RELATIONSHIP_WORD_DOCUMENT = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        /// <summary>

        /// worksheet

        /// </summary>

        internal const string RELATIONSHIP_WORKSHEET = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";
        /// <summary>

        /// XmlNamespace

        /// </summary>

        internal const string NAMESPACE_ATTRIBUTE = "http://www.w3.org/2000/xmlns/";
        /// <summary>

        /// XmlNamespace

        /// </summary>

        internal const string NAMESPACE_SPREADSHEET_MAIN = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        /// <summary>

        /// Drawing

        /// </summary>

        internal const string NAMESPACE_SPREADSHEET_DRAWING = "http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        /// <summary>

        /// Chart

        /// </summary>

        internal const string NAMESPACE_SPREADSHEET_CHART = "http://schemas.openxmlformats.org/drawingml/2006/chart";
        /// <summary>

        /// Document

        /// </summary>

        internal const string NAMESPACE_WORDPROCESSING_MAIN = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
        /// <summary>

        /// Content-Types

        /// </summary>

        internal const string CONTENT_TYPE = "http://schemas.openxmlformats.org/package/2006/content-types";
        /// <summary>

        /// drawingml.chart+xml

        /// </summary>

        internal const string CONTENT_TYPE_CHART = "application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        /// <summary>

        /// spreadsheetml.comments+xml

        /// </summary>

        internal const string CONTENT_TYPE_COMMENTS = "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        /// <summary>

        /// drawing+xml

        /// </summary>

        internal const string CONTENT_TYPE_DRAWING = "application/vnd.openxmlformats-officedocument.drawing+xml";
        /// <summary>

        /// wordprocessingml.footer+xml

        /// </summary>

        internal const string CONTENT_TYPE_FOOTER = "application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml";
        /// <summary>

        /// wordprocessingml.header+xml

        /// </summary>

        internal const string CONTENT_TYPE_HEADER = "application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml";
        /// <summary>

        /// image/jpeg

        /// </summary>

        internal const string CONTENT_TYPE_IMAGE_JPEG = "image/jpeg";
        /// <summary>

        /// wordprocessingml.numbering+xml

        /// </summary>

        internal const string CONTENT_TYPE_NUMBERING = "application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml";
        /// <summary>

        /// printerSettings

        /// </summary>

        internal const string CONTENT_TYPE_PRINTER_SETTINGS = "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
        /// <summary>

        /// relationships

        /// </summary>

        internal const string CONTENT_TYPE_RELATIONSHIP = "http://schemas.openxmlformats.org/package/2006/relationships";
        /// <summary>

        /// wordprocessingml.settings+xml

        /// </summary>

        internal const string CONTENT_TYPE_SETTINGS = "application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml";
        /// <summary>

        /// spreadsheetml.sharedStrings+xml

        /// </summary>

        internal const string CONTENT_TYPE_SHARED_STRINGS = "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        /// <summary>

        /// spreadsheetml.styles+xml

        /// </summary>

        internal const string CONTENT_TYPE_SPREADSHEET_STYLES = "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        /// <summary>

        /// officedocument.theme+xml

        /// </summary>

        internal const string CONTENT_TYPE_THEME = "application/vnd.openxmlformats-officedocument.theme+xml";
        /// <summary>

        /// officedocument.vmlDrawing

        /// </summary>

        internal const string CONTENT_TYPE_VML = "application/vnd.openxmlformats-officedocument.vmlDrawing";
        /// <summary>

        /// wordprocessingml.styles+xml

        /// </summary>

        internal const string CONTENT_TYPE_WORDPROCESSING_STYLE = "application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml";
        /// <summary>

        /// wordprocessingml.document.main+xml

        /// </summary>

        internal const string CONTENT_TYPE_WORD_DOCUMENT = "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        /// <summary>

        /// spreadsheetml.sheet.main+xml

        /// </summary>

        internal const string CONTENT_TYPE_WORKBOOK = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        /// <summary>

        /// spreadsheetml.worksheet+xml

        /// </summary>

        internal const string CONTENT_TYPE_WORKSHEET = "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";
    } 
} 
