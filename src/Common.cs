using System;
using System.Collections.Generic;
using System.Globalization;
namespace Docs.Excel
{
    /// <summary>
    /// Class for working with functions of Excel.
    /// </summary>
    internal class Functions
    {
        /// <summary>
        /// List of all functions supported by converter.
        /// </summary>
        internal static SortedList<short, Function> FunctionsList = null;
        /// <summary>
        /// Both tables stay null until InitFunctions runs.
        /// </summary>
        internal static SortedList<byte, string> IDOfOperators = null;
        internal static List<string> ErrorList = null;
        internal static int LocId = 0;

        /// <summary>
        /// Initializes all functions that supports converter.
        /// </summary>
        public static void InitFunctions()
        {
            // LocId comes from CurrentCulture, not CurrentUICulture. It indexes the seven-entry
            // name arrays in each function: 0 default, 1 Norwegian, 2 German, 3 Spanish, 4 French,
            // 5 Italian, 6 Portuguese. A new language needs an index below the array length in
            // every function, or the constructors throw IndexOutOfRangeException.
            switch(CultureInfo.CurrentCulture.LCID)
            {
                    // Norwegian
                case 20:
                case 1044:
                case 2068:
                    LocId = (int)LocationId.Norway;
                    break;
                    // German
                case 7:
                case 1031:
                case 2055:
                case 4103:
                case 5127:
                    LocId = (int)LocationId.German;
                    break;
                    // Spanish
                case 10:
                case 2058:
                case 3082:
                case 4106:
                case 5130:
                case 6154:
                case 7178:
                case 8202:
                case 9226:
                case 10250:
                case 11274:
                case 12298:
                case 13322:
                case 14346:
                case 15370:
                case 16394:
                case 17418:
                case 18442:
                case 19466:
                case 20490:
                    LocId = (int)LocationId.Spanish;
                    break;
                    // French
                case 12:
                case 1036:
                case 2060:
                case 3084:
                case 4108:
                case 5132:
                case 6156:
                    LocId = (int)LocationId.French;
                    break;
                    // Italian
                case 16:
                case 1040:
                case 2064:
                    LocId = (int)LocationId.Italian;
                    break;
                    // Portuguese
                case 22:
                case 1046:
                case 526358:
                    LocId = (int)LocationId.Portugese;
                    break;
                default:
                    LocId = (int)LocationId.USA;
                    break;
            }
            // The indexer overwrites silently, so if two functions share an ID only the later one
            // stays registered.
            FunctionsList = new SortedList<short, Function>();
            Function f;
            #region Adding function to List
            f = new FunctionCOUNT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionIF(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionISERROR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSUM(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionAVERAGE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMIN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMAX(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionDOLLAR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionFIXED(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSIN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCOS(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTAN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionARCTAN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionPI(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSQRT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionEXP(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLOG10(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionABS(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionINT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSIGN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionROUND(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionREPT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMID(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLEN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionVALUE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTRUE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionFALSE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionAND(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionOR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionNOT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMOD(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTEXT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionRAND(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionDATE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTIME(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionDAY(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMONTH(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionYEAR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionWEEKDAY(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionHOUR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionMINUTE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSECOND(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionNOW(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionATAN2(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionASIN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionACOS(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLOG(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCHAR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLOWER(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionUPPER(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionPROPER(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionLEFT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionRIGHT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionEXACT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTRIM(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionREPLACE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSUBSTITUTE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCODE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionDATEVALUE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTIMEVALUE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSLN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSYD(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionPRODUCT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionFACT(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTRUNC(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionROUNDUP(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionROUNDDOWN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionTODAY(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSINH(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCOSH(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCOMBIN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionEVEN(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionFLOOR(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCEILING(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionODD(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSUMSQ(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionCONCATENATE(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionPOWER(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionRADIANS(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionDEGREES(LocId);
            FunctionsList[f.ID] = f;
            f = new FunctionSUBTOTAL(LocId);
            FunctionsList[f.ID] = f;
            #endregion
            #region Adding operators to List
            // Keys are the IDs GetOperatorID returns, so each string must appear only once for the
            // reverse lookup to give a single answer.
            IDOfOperators = new SortedList<byte, string>();
            IDOfOperators[3] = "+";
            IDOfOperators[4] = "-";
            IDOfOperators[5] = "*";
            IDOfOperators[6] = "/";
            IDOfOperators[7] = "^";
            IDOfOperators[8] = "&";
            IDOfOperators[9] = "<";
            IDOfOperators[10] = "<=";
            IDOfOperators[11] = "=";
            IDOfOperators[12] = ">=";
            IDOfOperators[13] = ">";
            IDOfOperators[14] = "<>";
            IDOfOperators[15] = ":";
            IDOfOperators[18] = "_+";
            IDOfOperators[19] = "_-";
            IDOfOperators[20] = "%";
            IDOfOperators[21] = "(";
            IDOfOperators[22] = ")";
            IDOfOperators[23] = ";";
            #endregion
            #region Adding supported types of error
            //count of error = 7
            {
                // The list is filled locally and assigned only when complete, so ErrorList is not
                // seen half filled.
                List<string> tmp_ErrorList = new List<string>(7);
                tmp_ErrorList.Add("#NULL!");
                tmp_ErrorList.Add("#DIV/0!");
                tmp_ErrorList.Add("#VALUE!");
                tmp_ErrorList.Add("#REF!");
                tmp_ErrorList.Add("#NAME?");
                tmp_ErrorList.Add("#NUM!");
                tmp_ErrorList.Add("#N/A");
                ErrorList = tmp_ErrorList;
            }
            #endregion
            // This is set only after all three tables are built. IsBool, IsError, IsOperator and
            // GetFunction read those tables and throw NullReferenceException if called before
            // InitFunctions.
            IsInitialized = true;
        }
        /// <summary>
        /// Returns function with specifed name.
        /// </summary>
        /// <param name="FunctionName">String value which contain name of function (only 3 to 8 chars).</param>
        /// <exception>Exeception is generated, when function not supports.</exception>
        /// <returns>Link to object of specified function.</returns>
        public static Function GetFunction(string FunctionName)
        {
           // This is a linear scan in key order. The first function whose English or local name
           // matches wins, so a name shared by two functions resolves to the one with the lower
           // ID. ToUpper follows the current culture, and a null name throws
           // NullReferenceException.
           IList<short> keys= FunctionsList.Keys;
            for(short number=0;number<keys.Count;number++)
                if(FunctionsList[keys[number]].HasName(FunctionName.ToUpper())) 
                    return FunctionsList[keys[number]];
            throw new Exception("Function "+FunctionName+" is not supported") ;
        }
        /// <summary>
        /// Returns function with specified id.
        /// </summary>
        /// <param name="ID">Integer value which contain identificator of function.</param>
        /// <exception>Exeception is generated, when function not supports.</exception>
        /// <returns>Link to object of specified function.</returns>
        public static Function GetFunction(short ID)
        {
            // ContainsKey is checked first so an unknown ID raises this message instead of
            // KeyNotFoundException.
            if(!FunctionsList.ContainsKey(ID)) throw new Exception("Function whith have "+ID+" is not supported");
            return FunctionsList[ID];
        }
        /// <summary>
        /// Returns identificator of operator, spefied with value Operator
        /// </summary>
        /// <param name="Operator">Value of operator.</param>
        /// <returns>Returns id of specifed operator.</returns>
        public static byte GetOperatorID(string Operator) 
        {
            // This is a reverse lookup by value. IndexOfValue is linear, and if two keys ever held
            // the same string the lowest key would be returned.
            if(!IDOfOperators.ContainsValue(Operator)) throw new Exception("Dont correct operator "+Operator+".");
            int index = IDOfOperators.IndexOfValue(Operator);
            IList<byte> key=IDOfOperators.Keys;
            return key[index];
        }
        /// <summary>
        /// Returns true, when attribut obj is object of class _2DRef.
        /// </summary>
        /// <param name="obj">Reference on object.</param>
        /// <returns>Returns true, when attribut obj is object of class _2DRef.</returns>
        public static bool Is2DRef(object obj)
        {
            // The cast fails for any object that is not a _2DRef, and the thrown exception is the
            // only signal used. That exception cost is paid on every false result.
            try
            {
                _2DRef val = (_2DRef)obj;
            }
            catch(Exception)
            {return false;}
            return true;
        }

        /// <summary>
        /// Method checks current string value, when current string is string value of boolean object.
        /// </summary>
        /// <param name="EnterString">String which is checked.</param>
        /// <returns>True, when current string is string representation of bollean value.</returns>
        /// <example>Boolean value "TRUE" or "FALSE", but not boolean representation of integer value "1" or "0"</example>
        public static bool IsBool(string EnterString)
        {
            EnterString=EnterString.ToUpper();
            // Keys 34 and 35 must be registered. If either is missing, the SortedList indexer
            // throws KeyNotFoundException instead of returning false.
            if(Functions.FunctionsList[34].HasName(EnterString) || Functions.FunctionsList[35].HasName(EnterString)) return true;
            return false;
        }
        /// <summary>
        /// Method checks current string value, when current string is string value of double object.
        /// </summary>
        /// <param name="EnterString">String which is checked</param>
        /// <returns>True, when current string is string representation of double value.</returns>
        public static bool IsDouble(string EnterString)
        {
            double val;
            // NumberStyles.Any accepts currency symbols, thousands separators, exponents and
            // parentheses for negatives, so "(1,234.5)" counts as a double. A null string returns
            // false. The false flag ignores any user overrides of the en-US settings.
            return Double.TryParse(EnterString,NumberStyles.Any,new CultureInfo("en-US",false),out val);
        }
        /// <summary>
        /// Method checks current string value, when current object is double object.
        /// </summary>
        /// <param name="obj">Any objects.</param>
        /// <returns>True, when current object is double object.</returns>
        public static bool IsDouble(object obj)
        {
            // Converting through en-US keeps the decimal point a period, so a boxed 1.5 becomes
            // "1.5" whatever the current culture is.
            return IsDouble(Convert.ToString(obj,new CultureInfo("en-US",false)));
        }
        /// <summary>
        /// Method checks current string value, when current string is string value of function.
        /// </summary>
        /// <param name="FunctionName">String which is checked.</param>
        /// <returns>True, when current string is string representation of function value.</returns>
        public static bool IsFunction(string FunctionName)
        {
            // This uses the same matching as GetFunction(string) but returns false instead of
            // throwing.
            IList<short> keys= FunctionsList.Keys;
            for(short number=0;number<keys.Count;number++)
                if(FunctionsList[keys[number]].HasName(FunctionName.ToUpper())) return true;
            return false;

        }
        /// <summary>
        /// Method checks current object, which contain numeric value, when current object is Int64 value.
        /// </summary>
        /// <param name="obj">Object which is checked.</param>
        /// <returns>True, when current string is string representation of Int64 value.</returns>
        public static bool IsNumber(object obj)
        {
            return Functions.IsNumber(Convert.ToString(obj,new CultureInfo("en-US",false)));
        }
        /// <summary>
        /// Method checks current char value, when current char value is char Value of digit.
        /// </summary>
        /// <param name="EnterChar">Char which is checked.</param>
        /// <returns>True, when current char is char representation of function Int64 value.</returns>
        public static bool IsNumber(char EnterChar)
        {
            // A single character passes only if it is a digit 0 to 9. A lone sign has no digits
            // and fails.
            return Functions.IsNumber(EnterChar.ToString());
        }
        /// <summary>
        /// Method checks current string value, when current string is string value of Int64 object.
        /// </summary>
        /// <param name="EnterString">Stirng which is checked.</param>
        /// <returns>True, when current string is string representation of Int64 value.</returns>
        public static bool IsNumber(string EnterString)
        {
            Int64 val;
            // Int64.TryParse uses the current culture and integer style. Surrounding whitespace
            // and a leading sign are allowed. "1.0", an empty string, null and values beyond the
            // Int64 range all give false.
            return Int64.TryParse(EnterString,out val);
        }
        /// <summary>
        /// Method checks current string value, when current object is operator.
        /// </summary>
        /// <param name="obj">Object which value is representation of operator.</param>
        /// <returns>True, when current object contain operator value.</returns>
        public static bool IsOperator(object obj)
        {
            // The object is compared through its en-US string, so only exact operator strings from
            // IDOfOperators match.
            return Functions.IDOfOperators.ContainsValue(Convert.ToString(obj,new CultureInfo("en-US",false)));
        }
        /// <summary>
        /// Method checks current string value, when current string is string value of error.
        /// </summary>
        /// <param name="EnterString">String which value is representation of error.</param>
        /// <returns>True, when current string is string representation of error.</returns>
        public static bool IsError(string EnterString) 
        {
            // Comparison is exact and case-sensitive, so "#div/0!" is not recognized here.
            foreach(string val in Functions.ErrorList) 
                if(val==EnterString) return true;
            return false;
        }
        /// <summary>
        /// Method checks current object value, when current object contines error value.
        /// </summary>
        /// <param name="obj">Object, value of which containing error.</param>
        /// <returns>True, when current object contain error value.</returns>
        public static bool IsError(object obj)
        {
            return Functions.IsError(Convert.ToString(obj,new CultureInfo("en-US",false)));
        }
        /// <summary>
        /// Method check, when current string is name of worksheets or pair sheet_name:name, using for temporary value and don't actual.
        /// </summary>
        /// <param name="EnterString">String for checking.</param>
        /// <param name="WSheet">Worksheet, contain this string.</param>
        /// <returns>True, when current string is name of worksheets or contain this name.</returns>
        public static bool IsWorksheetName(string EnterString,ExcelWorksheet WSheet)
        {
            // Returns true when any colon-separated part equals a sheet name exactly, so
            // "Sheet1:A1" matches a sheet named Sheet1. Comparison is case-sensitive.
            string[] val= EnterString.Split(':');
            string[] WSheetNames=WSheet.ParentWbook.Worksheets.Names;
            foreach(string v in val)
                foreach(string name in WSheetNames) 
                    if(v==name) 
                        return true;
            return false;

        }

        /// <summary>
        /// Method executes function (name of which can be determined using special number) with specified arguments on specified values and returns result.
        /// </summary>
        /// <param name="FunctionID">Identificator of function that must be executed.</param>
        /// <param name="Values">Values which is used, as args of function.</param>
        /// <exception>IdOfFunctionException - is generated, when unsupported ststed occured.</exception>
        /// <returns>Returns result of executing.</returns>
        public static object Calculate(short FunctionID,object[] Values)
        {
            // Only the IDs listed here are dispatched. A function registered in InitFunctions but
            // missing from this list throws IdOfFunctionException. A listed ID with no entry in
            // FunctionsList throws KeyNotFoundException from the indexer. Adding a function
            // therefore means updating both places.
            switch(FunctionID)
            {
                case 0:
                case 1:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 48:
                case 63:
                case 65:
                case 66:
                case 67:
                case 68:
                case 69:
                case 70:
                case 71:
                case 72:
                case 73:
                case 74:
                case 97:
                case 98:
                case 99:
                case 109:
                case 111:
                case 112:
                case 113:
                case 114:
                case 115:
                case 116:
                case 117:
                case 118:
                case 119:
                case 120:
                case 121:
                case 140:
                case 141:
                case 142:
                case 143:
                case 183:
                case 184:
                case 197:
                case 212:
                case 213:
                case 221:
                case 229:
                case 230:
                case 276:
                case 279:
                case 285:
                case 288:
                case 298:
                case 321:
                case 336:
                case 337:
                case 342:
                case 343:
                case 344:
                    return FunctionsList[FunctionID].Calculate(Values);
                default:
                    throw new IdOfFunctionException("Function Id = "+FunctionID+" is not supported.");

            }
        }
        /// <summary>
        /// Converts date, which is of type Excel.Functions.DATE or Excel.Functions.TIME, to System.DateTime value.
        /// </summary>
        /// <param name="Values">Value fo type Excel.Functions.DATE or Excel.Functions.TIME, which must be converted.</param>
        /// <returns>Converted representation of date in System.DateTime.</returns>
        internal static DateTime ExcelDateToCSharp(object[] Values)
        {
            double TimeVal;
            double DateVal;
            if(IsDouble(Values[0]))
            {
                DateVal = Convert.ToDouble(Values[0]);
                // Only the fractional part of a numeric value is used, so the whole-day part never
                // reaches the result. Non-numeric input goes through TIMEVALUE with the whole
                // Values array.
                TimeVal = DateVal % 1;
            }
            else
                TimeVal = Convert.ToDouble(new FunctionTIMEVALUE(LocId).Calculate(Values));
            // Every result is an offset in milliseconds from midnight of this fixed base.
            DateTime val = new DateTime(1899,12,31,0,0,0);
            TimeVal*=1000000000;
            TimeVal/=10000000000/(double)86400;
            TimeVal*=10000;

            TimeVal = Math.Round(TimeVal);
            val = val.AddMilliseconds(TimeVal);
            return val;
        }
        /// <summary>
        /// Converts object values to double values.
        /// </summary>
        /// <param name="obj">Values that must be convert.</param>
        /// <returns>Converted values.</returns>
        /// <exception>OperandOfFunctionException - is generated, when conversion is failed.</exception>
        public static double[] ObjectToDouble(object[] obj)
        {
            // en-US without user overrides matches the culture IsDouble parses with.
            CultureInfo info=new CultureInfo("en-US",false);
            double[] val= new double[obj.Length];
            for(int i=0;i<obj.Length;i++)
            {
                // Null and empty entries are skipped and stay 0 in the result, which always has
                // the input length. For example, {"2", null, ""} yields {2, 0, 0}.
                if(obj[i]==null)continue;
                if(obj[i].ToString()=="") continue;
                else if(!Functions.IsDouble(obj[i])) throw new OperandOfFunctionException("Operand is not double.");
                val[i] = Convert.ToDouble(obj[i],info);
            }
            return val;
        }
        /// <summary>
        /// Return double value, which contain reference of formula value.
        /// </summary>
        /// <param name="Value">String presentation of formula.</param>
        /// <returns>Converted value of string Value.</returns>
        public static double ValidValueOfFormula(string Value)
        {
            // Upper-casing first lets lower-case booleans and error codes match the upper-case
            // names and the case-sensitive error list.
            Value=Value.ToUpper();
            double val;
            byte[] TypeOfValue = new Byte[8];
            // Bytes 6 and 7 are set to 0xFF so the upper 16 bits are all ones, which on a
            // little-endian machine makes the resulting double a NaN that can never equal a parsed
            // number. Byte 0 tags the kind of value and byte 2 carries its payload. Callers must
            // read the bytes back, because NaN compares unequal to everything, itself included.
            TypeOfValue[6]=byte.MaxValue;TypeOfValue[7]=byte.MaxValue;
            if(!Functions.IsDouble(Value))
            {
                if(Value=="") 
                {
                    TypeOfValue[0]=3;
                    val=BitConverter.ToDouble(TypeOfValue,0);
                }
                else if (Functions.IsBool(Value))
                {
                    TypeOfValue[0]=1;
                    if(Value=="TRUE") TypeOfValue[2]=1;
                    else TypeOfValue[2]=0;
                    val=BitConverter.ToDouble(TypeOfValue,0);
                }
                else if (Functions.IsError(Value))
                {
                    TypeOfValue[0]=2;
                    TypeOfValue[2]= ErrorType.GetIdOfError(Value);
                    val=BitConverter.ToDouble(TypeOfValue,0);
                }
                else
                {
                    // Any other non-numeric text leaves byte 0 at zero, so it gets a different tag
                    // from empty (3), boolean (1) and error (2).
                    val=BitConverter.ToDouble(TypeOfValue,0);
                }
            }
            else val=Convert.ToDouble(Value,new CultureInfo("en-US",false));
            return val;
        }

        /// <summary>
        /// True, when all functions of converter initialized.
        /// </summary>
        internal static bool IsInitialized=false;
    }
    /// <summary>
    /// Represent of realization of function.
    /// </summary>
    internal abstract class Function
    {
        /// <summary>
        /// _ID is the key under which Functions.FunctionsList stores the instance.
        /// Functions.Calculate dispatches only the IDs it lists.
        /// </summary>
        protected short _ID;
        protected string _Name;
        public string LocalName;
        protected byte _MinPar;
        protected byte _MaxPar;
        protected char _RetClass;
        /// <summary>
        /// This holds one entry per possible argument, sized by _MaxPar in every constructor shown.
        /// </summary>
        protected char[] _ParamClass;
        /// <summary>
        /// Method for checking name of function.
        /// </summary>
        /// <param name="name">Name of functions for checking.</param>
        /// <returns>True - when name of this functions is Name.</returns>
        public virtual bool HasName(string name) 
        {
            // Comparison is exact. Callers upper-case the name first, so both names must be stored
            // in upper case to be found. For the default location, LocalName equals _Name.
            if(_Name==name || LocalName==name) return true;
            return false;
        }
        /// <summary>
        /// Returns,when function have variable number of argument.
        /// </summary>
        /// <returns>True,when function have variable number of argument.</returns>
        public bool IsFuncVar
        {
            get
            {
                // A function counts as variable when its minimum and maximum argument counts
                // differ, as with AND (1 to 30).
                if(_MinPar!=_MaxPar) return true;
                return false;
            }
        }
        /// <summary>
        /// Returns minimal number of argument, that must be occured in function code 
        /// </summary>
        public byte NumOfArgMin
        {
            get
            { 
                return _MinPar;
            }
        }
        /// <summary>
        /// Returns maximum number of argument, that must be occured in function code 
        /// </summary>
        public byte NumOfArgMax
        {
            get
            {
                return _MaxPar;
            }
        }
        /// <summary>
        /// Returns identificator of function.
        /// </summary>
        public short ID
        {
            get
            {
                return _ID;
            }
        }
        /// <summary>
        /// Returns name of function
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
        }
        /// <summary>
        /// Returns array of classes of argument
        /// </summary>
        public char[] ParamClass
        {
            get
            {
                return _ParamClass;
            }
        }
        /// <summary>
        /// Returns class of result
        /// </summary>
        public char RetClass
        {
            get
            {
                return _RetClass;
            }
        }
        /// <summary>
        /// Executes function on specified values and returns result of execution.
        /// </summary>
        /// <param name="Values">Values which is used in function as args.</param>
        /// <returns>Result of executing.</returns>
        public abstract object Calculate(object[] Values);
    }
    /// <summary>
    /// Function "ABS".
    /// </summary>
    internal class FunctionABS : Function 
    {
        public  FunctionABS(int locationId) 
        {
            string[] names = new string[]{"ABS","ABS","ABS","ABS","ABS","ASS","ABS"};
            _ID = 24;
            _Name = "ABS";
            // locationId must be 0 to 6, the length of names.
            LocalName = names[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            //type values
            _ParamClass[0] = 'V';
        }

        public override object Calculate(object[] values)
        {
            // Null or empty arguments become 0, so ABS of an empty cell is 0. Any other
            // non-numeric argument throws OperandOfFunctionException.
            double[] val=Functions.ObjectToDouble(values);
            return Math.Abs(val[0]);
        }
    }
    /// <summary>
    /// Function ACOS
    /// </summary>
    internal class FunctionACOS : Function
    {
        public FunctionACOS(int locationId)
        {
            string[] names = new string[]{"ACOS","ARCCOS","ARCCOS","ACOS","ACOS","ARCCOS","ACOS"};
            _ID = 99;
            _Name = "ACOS";
            LocalName = names[locationId];
            _MinPar = 1;
            _MaxPar = 1;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];
            //type values
            _ParamClass[0] = 'V';
        }

        public override object Calculate(object[] Values)
        {

            double[] val=Functions.ObjectToDouble(Values);
            // Math.Acos returns NaN for inputs outside -1 to 1, and the result is in radians.
            return Math.Acos(val[0]);
        }
    }
    internal class FunctionAND : Function
    {
        public FunctionAND(int locationId) 
        {
            string[] names = new string[]{"AND","OG","UND","Y","ET","E","E"};
            _ID = 36;
            _Name = "AND";
            LocalName = names[locationId];
            _MinPar = 1;
            _MaxPar = 30;
            _RetClass = 'V';
            _ParamClass = new char[_MaxPar];

            for (int i = 0; i < _MaxPar; i++)
                //type values
                _ParamClass[i] = 'R';
            
        }

        public override object Calculate(object[] Values)
        {
            // Returns false at the first value whose text is FALSE in any case or that is the number
            // 0. Empty arguments are skipped, and an empty argument list returns true.
            foreach (object value in Values)
            {
                if(value == null) continue;
                if(value.ToString().ToUpper() == "FALSE" || (Functions.IsDouble(value) && Convert.ToDouble(value,new CultureInfo("en-US",false)) == 0))
                    return false;
            }

            return true;
        }
    }
}
