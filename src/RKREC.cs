using System;

namespace Docs.Excel
{
    /// <summary>
    /// Container of the value of RKREC type.
    /// </summary>
    internal struct RKREC
    {   
        public short xfIndex;   // Index of XF record.
        public RkValue rk;      // Cell value/
        /// <summary>
        /// Initializes a new instance of the RKREC struct.
        /// </summary>
        /// <param name="xf">Index of XF record.</param>
        /// <param name="rk">Cell value.</param>
        public RKREC(short xf, int rk)
        {
            // The packed value is stored still encoded. It is turned into a number only through
            // RkValue.
            this.xfIndex = xf;
            this.rk = new RkValue(rk);
        }
    }
}
