/*
 * Declares XmlXf, an internal class with only an empty constructor.
 */
namespace Docs.Excel
{
    internal class XmlXf
    {
        public XmlXf()
        { 
        
        }
    }

}
