/*
 * Converts between XML text and typed values. The string overload parses into a requested Type,
 * with special handling for enums, dates, decimals and TimePeriod; the object overload formats
 * with System.Xml.XmlConvert's culture-independent forms. Enums are written as integers, and
 * Enum.Parse accepts numeric strings, so enum values round-trip.
 */
using System;
using System.Xml;

namespace west.xml.toolkit
{

    public class XmlTk
    {

        public static object XmlConvert(string xmlData, Type t)
        {
            object retObject = xmlData;
            if (t.IsEnum) retObject = Enum.Parse(t, xmlData);
            else if (t == typeof(DateTime)) retObject = System.Xml.XmlConvert.ToDateTime(xmlData, XmlDateTimeSerializationMode.Local);
            else if (t == typeof(decimal)) 
            {
                try
                {
                    retObject = System.Xml.XmlConvert.ToDecimal(xmlData);
                }
                catch (Exception)
                {
                    // Reached when ToDecimal rejects the text; for example, exponent form "1.5E3"
                    // is parsed by double.Parse under the current culture as 1500.
                    retObject = (decimal)double.Parse(xmlData);
                }


            }
            else if (t == typeof(TimePeriod) && (int.TryParse(xmlData, out int n)))
            {
                // Integer text: 1 gives Yearly, and any other number, such as 0 or 12, gives
                // Monthly; non-integer text goes below, where only "Monthly" gives Monthly.
                if (n == 1) retObject = TimePeriod.Yearly;
                else retObject = TimePeriod.Monthly;
            }
            else if (t == typeof(TimePeriod) && xmlData.GetType() == typeof(string))
            {
                retObject = xmlData == "Monthly" ? TimePeriod.Monthly : TimePeriod.Yearly;
            }
            else
            {
                retObject = Convert.ChangeType(xmlData, t);
            }

            return retObject;
        }


        public static string XmlConvert(object o)
        {
            string retString = null;
            if (o != null)
            {
                if (o is decimal) retString = System.Xml.XmlConvert.ToString((decimal)o);
                else if (o is int || o.GetType().IsEnum) retString = System.Xml.XmlConvert.ToString((int)o);
                else if (o is short) retString = System.Xml.XmlConvert.ToString((short)o);
                else if (o is bool) retString = System.Xml.XmlConvert.ToString((bool)o);
                else if (o is DateTime) retString = System.Xml.XmlConvert.ToString((DateTime)o, XmlDateTimeSerializationMode.Local);
                else if (o is double) retString = System.Xml.XmlConvert.ToString((double)o);
                else retString = o.ToString();
            }
            return retString;
        }       

    }

}
