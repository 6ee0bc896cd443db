/*
 * Serializes a support case object graph to XML by reflection, and separately writes a summary of
 * guideline results. WriteCase writes a head with version and save time, then passes the case to
 * writeObject. writeObject walks every public property marked with DMSerialization and sends each
 * one by kind: dictionaries go to writeDictionary, arrays and lists become indexed items, marked
 * class types nest inside "o" elements through writeOuterObject, and everything else becomes a
 * flat "p" element through writeXmlParam. Instances of types marked Ref=true are written as "r"
 * references carrying type and oid unless the caller passes noRefs. All output goes in order into
 * the one shared XmlTextWriter.
 */
using System;
using System.Xml;
using System.Text;
using System.Xml.XPath;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

using west.xml.toolkit;

namespace west.support
{
	public class CaseXmlWriter
	{
		/// <summary>
		/// The single writer every method appends to; element nesting depends on the start and end
		/// calls happening in the order each method makes them.
		/// </summary>
		private XmlTextWriter mXw;

		public static readonly string NoPartnerString = "N/A";

	   
		/// <summary>
		/// Written as the text of the "version" element in the head of every case document.
		/// </summary>
		public static readonly string Version = "0.0.0.1";
		public static readonly string DissomasterElementName = "dissomaster";
		public static readonly string HeadElementName = "head";
		public static readonly string VersionElementName = "version";
		public static readonly string SavedElementName = "saved";
		public static readonly string CaseElementName = "support-case";
		public static readonly string PropertyElementName = "p";
		public static readonly string ObjectElementName = "o";
		public static readonly string ArrayElementName = "a";
		public static readonly string ArrayItemElementName = "a-item";
		public static readonly string DictElementName = "d";
		public static readonly string DictEntryElementName = "d-entry";
		public static readonly string KeyElementName = "k";
		public static readonly string ValueElementName = "v";
		public static readonly string RefElementName = "r";
		public static readonly string PrimitiveElementName = "t";
		public static readonly string TypeAttributeName = "type";
		public static readonly string IsNullAttributeName = "isnull";
		public static readonly string IndexAttributeName = "index";
		public static readonly string NameAttributeName = "name";
		public static readonly string OidAttributeName = "oid";
		public static readonly string IsOidAttributeName = "isOid";

		public CaseXmlWriter (System.IO.Stream outStrm)
		{
			// UTF8Encoding(false) leaves out the byte order mark, and indented formatting is set
			// only here; a writer passed to the other constructor keeps its own settings.
			mXw = new XmlTextWriter(outStrm, new UTF8Encoding(false));
			mXw.Formatting = Formatting.Indented;
		}

		public CaseXmlWriter(System.Xml.XmlTextWriter outStrm)
		{
			mXw = outStrm;
		}

		public virtual void WriteCase(Object suppCase)
		{
			WriteCase(suppCase, true);
		}

		/// <summary>
		/// Passing completeDoc as false skips the XML declaration and document end, so the
		/// "dissomaster" element can be embedded in a document the caller already has open. Flush
		/// runs in both cases.
		/// </summary>
		public virtual void WriteCase(Object suppCase, bool completeDoc)
		{
			if (completeDoc)
			{
				mXw.WriteStartDocument();
			}
			mXw.WriteStartElement(DissomasterElementName);
			mXw.WriteStartElement(HeadElementName);
			mXw.WriteElementString(VersionElementName, Version);
			// The save time is written in local time mode.
			mXw.WriteElementString(SavedElementName, XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local));
			mXw.WriteEndElement();
			mXw.WriteStartElement(CaseElementName);
			writeObject(suppCase);
			mXw.WriteEndElement();
			mXw.WriteEndElement();
			if (completeDoc)
			{
				mXw.WriteEndDocument();
			}
			mXw.Flush();
		}

		protected void writeObject(Object o)
		{
			writeObject(o, "");
		}

		protected void writeObject(Object o, string prefix)
		{
			writeObject(o, prefix, false);
		}

		/// <summary>
		/// A null object becomes an "r" element with isnull="true". If the runtime type carries
		/// DMSerialization with Ref set, only a reference is written unless noRefs is true; for
		/// example, a Child, whose class is marked Ref=true, becomes an "r" element with its type
		/// name and Id.
		/// </summary>
		protected void writeObject(Object o, string prefix, bool noRefs)
		{
			if (prefix == null)
			{
				prefix = "";
			}
			if (o == null)
			{
				writeIdRef(o);
				return;
			}
			Type otype = o.GetType();
			// determine if refs are wanted for this type
			bool refsWanted = false;
			// Only the first attribute declared directly on the runtime type is read, because
			// inherit is false, so a Ref flag on a base class alone has no effect.
			object[] attribs = otype.GetCustomAttributes(typeof(DMSerializationAttribute), false);
			if (attribs.Length > 0)
			{
				refsWanted = (attribs[0] as DMSerializationAttribute).Ref;
			}
			// if refs are not overridden and refs are wanted, just 
			// write ref.
			if (!noRefs && refsWanted)
			{
				writeIdRef(o);
				return;
			}
			// iterate through all DMSerialization marked properties
			// for a custom type "object" we save:
			//		class name
			// 		all DMSerialization-marked properties
			PropertyInfo[] pinfos = getWritableProperties(o);
			foreach ( PropertyInfo pinfo in pinfos)
			{
				object[] pattr = pinfo.GetCustomAttributes(typeof(DMSerializationAttribute), false);
				// Indexing at zero is safe here because getWritableProperties returns only
				// properties that have this attribute.
				DMSerializationAttribute ds = (DMSerializationAttribute)(pattr[0]);
				// examine all interfaces supported by pinfo
				bool islist = pinfo.PropertyType == typeof(System.Collections.IList);
				bool isdict = pinfo.PropertyType == typeof(System.Collections.IDictionary);
				System.Type [] pinterfs = pinfo.PropertyType.GetInterfaces();
				foreach ( System.Type pinterf in pinterfs)
				{
					if (pinterf == typeof(System.Collections.IList))
					{
						islist = true;
					}
					else if (pinterf == typeof(System.Collections.IDictionary))
					{
						isdict = true;
					}
				}
				if (isdict)
				{
					mXw.WriteStartElement(PropertyElementName);
					mXw.WriteAttributeString(NameAttributeName, pinfo.Name);
					IDictionary content = (IDictionary)(pinfo.GetValue(o, null));
					writeDictionary(content, prefix, ds.KeyIsOid, ds.NoRefs);
					mXw.WriteEndElement();
				}
				else if (pinfo.PropertyType.IsArray || islist)
				{
					// With Recurse set, every element is written as an indexed "a-item"; without
					// it, the whole value goes through writeXmlParam as one flat parameter.
					if (ds.Recurse)
					{
						mXw.WriteStartElement(PropertyElementName);
						mXw.WriteAttributeString(NameAttributeName, pinfo.Name);
						mXw.WriteStartElement(ArrayElementName);
						IList ary = (IList)(pinfo.GetValue(o, null));
						// A null list is marked isnull="true" on the "a" element and is then
						// iterated as an empty array, so the element is still closed.
						if (ary == null)
						{
							mXw.WriteAttributeString(IsNullAttributeName, "true");
							ary = new object[0];
						}
						int i = 0;
						foreach (object arrayItem in ary)
						{
							mXw.WriteStartElement(ArrayItemElementName);
							mXw.WriteAttributeString(IndexAttributeName, i.ToString());
							// A null item still gets an empty "a-item" with its index, so the
							// positions of the remaining items are kept.
							if (arrayItem != null)
							{
								writeOuterObject(arrayItem, prefix, ds.NoRefs);
							}
							mXw.WriteEndElement();
							i++;
						}
						mXw.WriteEndElement();
						mXw.WriteEndElement();
					}
					else
					{
						writeXmlParam (ds.getName(pinfo.Name, prefix), pinfo.GetValue(o, null));
					}
				}
				else if (pinfo.PropertyType.IsClass)
				{
					// The check uses the declared property type, not the runtime value's type, to
					// decide between nesting and a flat parameter.
					Object[] classAttribs = pinfo.PropertyType.GetCustomAttributes(typeof(DMSerializationAttribute), false);
					if (classAttribs.Length > 0)
					{
						mXw.WriteStartElement(PropertyElementName);
						mXw.WriteAttributeString(NameAttributeName, pinfo.Name);
						DMSerializationAttribute cds = (DMSerializationAttribute)(classAttribs[0]);
						if (ds.Recurse)
						{
							writeOuterObject(pinfo.GetValue(o, null), prefix, ds.NoRefs);
						}
						else
						{
							writeOuterObject(pinfo.GetValue(o, null), prefix+cds.NamePrefix, ds.NoRefs);
						}
						mXw.WriteEndElement();
					}
					else
					{
						writeXmlParam (ds.getName(pinfo.Name, prefix), pinfo.GetValue(o, null));
					}					
				}
				else
				{
					writeXmlParam (prefix+ds.getName(pinfo.Name, prefix), pinfo.GetValue(o, null));
				}
			}
		}

		protected void writeOuterObject(Object o)
		{
			writeOuterObject(o, "");
		}

		protected void writeOuterObject(Object o, string prefix)
		{
			writeOuterObject(o, prefix, false);
		}

		protected void writeOuterObject(Object o, string prefix, bool noRefs)
		{
			// Primitives, other value types and strings are written without the surrounding "o"
			// element.
			bool isPrim = o != null && (o.GetType().IsPrimitive  || o.GetType().IsValueType || o.GetType() == typeof(string));
			if (!isPrim)
			{
				mXw.WriteStartElement(ObjectElementName);
			}
			writeObject(o, prefix, noRefs);
			if (!isPrim)
			{
				mXw.WriteEndElement();	
			}
		}

		protected void writeDictionary(IDictionary d, string prefix, bool keyIsOid, bool noRefs)
		{
			// Writes a "d" element holding the dictionary's full type name, or isnull="true" for a
			// null dictionary. Each entry gets a "k" and a "v" child. Simple keys and values are
			// written as "t" text. Object keys go through writeObject with refs allowed, and
			// object values go through writeOuterObject using the caller's noRefs.
			mXw.WriteStartElement(DictElementName);
			if (d == null)
			{
				mXw.WriteAttributeString(IsNullAttributeName, "true");
			}
			else
			{
				mXw.WriteAttributeString(TypeAttributeName, d.GetType().FullName);
				foreach (DictionaryEntry de in d)
				{
					mXw.WriteStartElement(DictEntryElementName);
					mXw.WriteStartElement(KeyElementName);
					if (keyIsOid)
					{
						// true.ToString().ToLower() yields "true", matching the other boolean
						// attributes.
						mXw.WriteAttributeString(IsOidAttributeName, true.ToString().ToLower());
					}
					Type kType = de.Key.GetType();
					if (kType.IsPrimitive || kType.IsValueType || kType == typeof(string))
					{
						writePrimitive(de.Key.ToString());
					}
					else
					{
						writeObject(de.Key, prefix, false);
					}
					mXw.WriteEndElement();
					mXw.WriteStartElement(ValueElementName);
					if (de.Value == null)
					{
						mXw.WriteAttributeString(IsNullAttributeName, "true");
					}
					else
					{
						// The value's runtime type name is recorded before its content, while a
						// null value gets only isnull="true".
						mXw.WriteAttributeString(TypeAttributeName, de.Value.GetType().FullName);
						Type vType = de.Value.GetType();
						if (vType.IsPrimitive || vType.IsValueType || vType == typeof(string))
						{
							writePrimitive(de.Value.ToString());
						}
						else
						{
							writeOuterObject(de.Value, prefix, noRefs);
						}
					}
	
					mXw.WriteEndElement();
					mXw.WriteEndElement();
				}
			}
			mXw.WriteEndElement();
		}

		protected void writePrimitive(string val)
		{
			mXw.WriteElementString(PrimitiveElementName, val); 
		}

		protected void writeIdRef(Object o)
		{
			// Writes a type name and oid for non-null objects by treating them as ObjId; null
			// gives an empty "r" with isnull="true".
			mXw.WriteStartElement(RefElementName);
			if (o == null)
			{
				mXw.WriteAttributeString(IsNullAttributeName, "true"); 
			}
			else
			{
				Type otype = o.GetType();
				mXw.WriteAttributeString(TypeAttributeName, otype.FullName);
				ObjId objid = o as ObjId;
				mXw.WriteAttributeString(OidAttributeName, objid.Id);
			}
			mXw.WriteEndElement();

		}

		// returns all the properties with a 
		// DMSerialization attribute.
		protected PropertyInfo[] getWritableProperties(Object o)
		{
			// Collects public instance properties, inherited ones included, that carry
			// DMSerialization directly, in the order reflection returns them.
			ArrayList writable = new ArrayList();
			Type t = o.GetType();
			PropertyInfo[] properties = t.GetProperties(BindingFlags.Public | BindingFlags.Instance);
			foreach (PropertyInfo pi in properties)
			{
				// Obtain all the DMSerialization attributes for this property (should be just one).
				object[] attributes = pi.GetCustomAttributes(typeof(DMSerializationAttribute), false);

				foreach (Object attr in attributes)
				{
					if (attr is DMSerializationAttribute)
					{
						writable.Add(pi);
					}
				}
			}
			return  (PropertyInfo[])(writable.ToArray(typeof(PropertyInfo)));
		}

		//		===================================================================
		//		RESULTS
		//		===================================================================
		public void WriteResults(IGdlSupportResults results, PersonalRelationship couple, string prefix)
		{
			// Writes the results element under the given prefix with no namespace. Unlike
			// WriteCase it does not flush, so the caller has to flush or close the writer.
			mXw.WriteStartElement(prefix, "results", null);
			mXw.WriteElementString("year", XmlConvert.ToString(results.Year));
			mXw.WriteStartElement("support");
			mXw.WriteAttributeString(NameAttributeName, "Guideline Results");
			mXw.WriteStartElement("childSupport");
			// Each support kind with no payor is written as value 0 with payer "N/A"; for example,
			// a null CsPayor gives a "childSupport" element containing "val" 0 and "payer" N/A.
			if (results.CsPayor == null)
			{
				mXw.WriteElementString("val", "0");
				mXw.WriteElementString("payer", NoPartnerString);
			}
			else
			{
				mXw.WriteElementString("val", XmlConvert.ToString(results.CsPayorResults.CSOwed));
				mXw.WriteElementString("payer", results.CsPayor.Name);
			}
			mXw.WriteEndElement();
			mXw.WriteStartElement("spousalSupport");
			if (results.SsPayor == null)
			{
				mXw.WriteElementString("val", XmlConvert.ToString(0));
				mXw.WriteElementString("payer", NoPartnerString);
			}
			else
			{
				mXw.WriteElementString("val", XmlConvert.ToString(results.NetSpousalSupport));
				mXw.WriteElementString("payer", results.SsPayor.Name);
			}
			mXw.WriteEndElement();
			mXw.WriteStartElement("addonSupport");
			if (results.AddonPayor == null)
			{
				mXw.WriteElementString("val", XmlConvert.ToString(0));
				mXw.WriteElementString("payer", NoPartnerString); 
			}
			else
			{
				mXw.WriteElementString("val", XmlConvert.ToString(results.NetAddonSupport));
				mXw.WriteElementString("payer", results.AddonPayor.Name);
			}
			mXw.WriteEndElement();
			mXw.WriteEndElement();
			mXw.WriteStartElement("calcDetails");
			int i = 0;
			// The "which" index counts partners in the order PartnerFinances.Values enumerates
			// them, starting at 0. Each tax package writes its own computation details straight
			// into this writer, inside the "partnerTaxDetails" element.
			foreach (PartnerSupportFinances psf in results.GuidelineFinances.PartnerFinances.Values) {
				mXw.WriteStartElement("partnerTaxDetails");
				mXw.WriteAttributeString("which", XmlConvert.ToString(i));
				psf.TaxPackage.UsTaxPackage.getComputationDetails(mXw);
				psf.TaxPackage.StateTaxPackage.getComputationDetails(mXw);
				mXw.WriteEndElement();
				i++;
			}
			mXw.WriteEndElement();
			mXw.WriteEndElement();
		}
		//		===================================================================
		//		UTILITY
		//		===================================================================

		protected void writeXmlParam(string name, object content)
		{
			// The null check comes before GetType. The cast to Array picks the array overload;
			// without it the call would resolve back to this object overload.
			if (content != null && content.GetType().IsArray){
				writeXmlParam(name, (System.Array)content);
				return;
			}
			writeXmlParam(name, XmlTk.XmlConvert(content));

		}

		protected void writeXmlParam(string name, Array oArray)
		{
			// An empty array writes nothing at all, so on output it cannot be told apart from a
			// property that was never written.
			if (oArray.Length > 0)
			{
				// Array items are written as text directly inside "p" elements that repeat the
				// parameter name with an index, without the "t" wrapper used for single values.
				mXw.WriteStartElement("parmArray");
				mXw.WriteAttributeString(NameAttributeName, name);
				mXw.WriteAttributeString("count", oArray.Length.ToString());
				for(int i=0;i<oArray.Length;i++)
				{
					object tmp = oArray.GetValue(i);
					mXw.WriteStartElement(PropertyElementName);
					mXw.WriteAttributeString(NameAttributeName, name);
					mXw.WriteAttributeString(IndexAttributeName, i.ToString());
					mXw.WriteString(XmlTk.XmlConvert(tmp));
					mXw.WriteEndElement(); 
				}
				mXw.WriteEndElement();
			}
		}
		
		public void writeXmlParam(string name, string content)
		{
		    mXw.WriteStartElement(PropertyElementName);
			mXw.WriteAttributeString(NameAttributeName, name);
			// A null value keeps its "p" element but is marked isnull="true" instead of holding a
			// "t" child.
			if (content != null)
			{
				writePrimitive(content);
			} 
			else 
			{
				mXw.WriteAttributeString(IsNullAttributeName, "true");
			} 
			mXw.WriteEndElement();
		}
		
	}
}
