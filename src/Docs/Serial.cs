/*
 * Checks the static SerialKey string and throws an Exception with the same message on any failure,
 * returning normally only when every check passes. Check removes three separator characters, reads
 * a hexadecimal offset from the tail, and then tests four groups in turn. Each group is one
 * leading character followed by four hex digits.
 */
using System; 
 
using System.Collections.Generic; 
using System.Xml.Schema; 

namespace Docs 
{ 
    internal class Serial 
    { 
        /// <summary>
        /// Read once at the start of Check, so it must be assigned before Check is called.
        /// </summary>
        internal static String SerialKey = ""; 

        public static void Check()
        {
        	String key = SerialKey;

            int k = 0;
            // 27 is the shortest length for which every later Remove and Substring stays in range.
            if (key.Length < 27) 
            	throw new Exception("Incorrect License Code.");

            // Removes indexes 20, 13 and 6, in that order. Working from the highest index down
            // keeps the lower indexes from shifting, so 27 characters become 24.
            for (int i = 2; i >= 0; i--)
            	key = key.Remove((i + 1) * 6 + i, 1);

            String strK;
            try 
            { 
                // Characters 22–23 come before 20–21, so the two hex byte pairs are read in
                // swapped order.
                strK = key.Substring(22, 2) + key.Substring(20, 2); 
                k = Int32.Parse(strK, System.Globalization.NumberStyles.HexNumber); 
            } 
            catch 
            { 
                throw new Exception("Incorrect License Code."); 
            } 

            int[] jorn = new int[4]; 
            int[] sSerial = new int[4];

            int start = 0; 

            for (int i = 0; i < 4; i++)
            { 
                jorn[i] = (Int32)key.Substring(start, 1)[0]; 
                // Codes up to 57 (digits) map into 81–90, for example '3' (51) gives 84. Other
                // characters drop by 9, for example 'A' (65) gives 56.
                if (jorn[i] <= 57)
                {
                	jorn[i] = 81 + jorn[i] - (Int32)'0';
                }
                else
                {
                	jorn[i] = jorn[i] - 9;
                } 
                start += 1; 

                String s1; 
                try 
                {
                    // Uses the same byte-pair swap as the offset. Each group spans five characters
                    // starting at 0, 5, 10 and 15, so the last group ends at 19, just before the
                    // offset.
                    s1 = key.Substring(start + 2, 2) + key.Substring(start, 2);
                    sSerial[i] = Int32.Parse(s1, System.Globalization.NumberStyles.HexNumber);
                    sSerial[i] -= k; 
                    start += 4; 
                } 
                catch 
                { 
                    throw new Exception("Incorrect License Code."); 
                } 

                double x = (3.0 + Math.Sqrt(1 + 4 * sSerial[i])) / 2.0; 
                // Compares a double with an int exactly, so the group passes only when the square
                // root comes out whole and matches.
                if (jorn[i] != x) 
                    throw new Exception("Incorrect License Code."); 
            } 
        } 
    } 
} 
