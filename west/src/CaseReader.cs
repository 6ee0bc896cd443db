/*
 * Builds a SupportCase from XML in two passes. First it validates the document and uses XPath to
 * create partners, children, extra relationships and timeshare schedules that carry only their
 * ids, registering each in a PeopleMap. Then RestoreProperties streams the support-case element
 * and uses reflection to fill property values into those already-built objects, resolving
 * reference elements against the same PeopleMap. Because references only resolve to registered
 * objects, the first pass must finish before the second starts. Validation problems are only
 * logged, while any exception during reading is logged and rethrown wrapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;

using System.Xml.Schema;
using System.Reflection;
using NLog;
using west.support;
using west.util;
using west.support.timeshare;
using west.xml.toolkit;

namespace west
{
    // read case from xml format, then create SupportCase by using its specific API
	public class CaseReader
	{
        private static NLog.Logger mLog = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Instance field, so every Read call on the same reader loads into this one XmlDocument
		/// and adds the schema to its schema set again.
		/// </summary>
		XmlDocument mDom = new XmlDocument();
		public CaseReader()
		{
		}
		/// <summary>
		/// Returns the fully restored case on success; every failure inside surfaces as a wrapping
		/// Exception, so a normal return never yields null.
		/// </summary>
		public SupportCase Read(System.IO.Stream xmlData)
		{
			SupportCase sc = null;
			try
			{
				// Local registry shared by the XPath pass below and by RestoreProperties; it is
				// the only way reference elements find their target objects.
				PeopleMap pm = new PeopleMap();

				// read validation schema
				System.IO.Stream schStrm = this.GetType().Assembly.GetManifestResourceStream("west.d2.xsd");
				// The schema comes from an embedded resource; with a handler supplied, schema
				// problems are reported to onXmlValidationEvent instead of being thrown.
				XmlSchema sch = XmlSchema.Read(schStrm, this.onXmlValidationEvent);
				mDom.Schemas.Add(sch);

				// read and validate case data
				mDom.XmlResolver = null;
				// With XmlResolver cleared just above, loading does not fetch external DTDs or
				// entities.
				mDom.Load(xmlData);
				// Validation reports to the logging handler and does not stop reading, so data
				// that fails the schema still goes on to the passes below.
				mDom.Validate(this.onXmlValidationEvent);

				// read children & partners first
				XmlElement rootElem = mDom.DocumentElement;
				// If support-case is absent this is null, and the next call throws, which the
				// outer catch logs and wraps.
				XmlElement scElem = rootElem.SelectSingleNode("support-case") as XmlElement;
				// Each dictionary entry's k/t text is the object's id; only the id is set here,
				// and every other property is filled later by RestoreProperties.
				XmlNodeList plist = scElem.SelectNodes("p[@name='AllPartners']/d/d-entry");
				foreach (XmlElement partnerEntry in plist)
				{
					XmlElement kelem = partnerEntry.SelectSingleNode("k/t") as XmlElement;

					string k = kelem.InnerText;
					Partner p = new Partner();
					p.Id = k;

					pm.AddPartner(p);
				}
				// Children are registered the same way and must exist before any relationship is
				// built, since CreatePersonalRelatioship looks them up by id.
				XmlNodeList clist = scElem.SelectNodes("p[@name='AllChildren']/d/d-entry");
				foreach (XmlElement childEntry in clist)
				{
					XmlElement kelem = childEntry.SelectSingleNode("k/t") as XmlElement;

					string k = kelem.InnerText;
					Child c = new Child();
					c.Id = k;

					pm.AddChild(c);
				}

				// read the primary personal relationship & contruct a support case
				XmlElement primaryRelElem = scElem.SelectSingleNode("p[@name='PrimaryRelationship']/o") as XmlElement;
				// Partners and children referenced by the primary relationship must already be in
				// pm, which is why they were read first.
				PersonalRelationship pr = CreatePersonalRelatioship(primaryRelElem, pm);
				sc = new SupportCase(pr);
				// Clears whatever other relationships the new case holds, so only those listed in
				// the XML remain.
				sc.ClearOtherRelationships();

				// read other relationships & add them to the support case
				XmlNodeList orlist = scElem.SelectNodes("p[@name='OtherRelationships']/d/d-entry");
				foreach (XmlElement relEntry in orlist)
				{
					XmlElement kelem = relEntry.SelectSingleNode("k/t") as XmlElement;
					XmlElement velem = relEntry.SelectSingleNode("v/o") as XmlElement;

					string k = kelem.InnerText;
					// The entry key becomes the relationship id, replacing whatever id the new
					// relationship had.
					PersonalRelationship rel = CreatePersonalRelatioship(velem, pm);
					rel.Id = k;
					sc.AddRelationship(rel);
					// Registering it lets later ref elements typed as PersonalRelationship resolve
					// to this same instance.
					pm.AddRelationship(rel);
				}

				// read timeshare schedules
				sc.TimeshareSchedules.Clear();
				XmlNodeList tslist = scElem.SelectNodes("p[@name='TimeshareSchedules']/d/d-entry");
				foreach (XmlElement ts in tslist)
				{
					XmlElement kelem = ts.SelectSingleNode("k/t") as XmlElement;
					string kid = kelem.InnerText;
					TimeshareSchedule tss = new TimeshareSchedule();
					tss.Id = kid;
					pm.AddTimeshareSchedule(tss);
					sc.TimeshareSchedules[tss.Id] = tss;

					// The ".//" path matches DailyTime at any depth under this entry.
					foreach (XmlElement dte in ts.SelectNodes(".//p[@name='DailyTime']/d/d-entry"))
					{
						XmlElement tkelem = dte.SelectSingleNode("k/t") as XmlElement;
						XmlElement tvelem = dte.SelectSingleNode("v/t") as XmlElement;
						try
						{
							// Key text is parsed as a date and value text as an int, then widened
							// to decimal, e.g. "7" stores 7m. Text like "7.5" or an unparsable
							// date makes that one entry be dropped silently by the empty catch.
							DateTime d = DateTime.Parse(tkelem.InnerText);
							tss.DailyTime[d] = (decimal)int.Parse(tvelem.InnerText);
						}
						catch (Exception x) { }
					}
				}

				// add partners to managers first
				string[] partners = { pr.Partner1.Id, pr.Partner2.Id };
				// for other taxable income
				XmlNodeList nonTaxSumList = scElem.SelectNodes("p[@name='PrimaryRelationship']/o/p[@name='OtherTaxableIncomeManager']/o/p[@name='Properties']/a/a-item");
				// Add is called once per a-item listed, e.g. three items give three calls, each
				// passing both partner ids; the restore pass later writes array items only into
				// slots that already exist.
				for (int l = 0; l < nonTaxSumList.Count; l++)
				{
					pr.OtherTaxableIncomeManager.Add(partners);
				}
				// for non-taxable income
				XmlNodeList nonTaxPropList = scElem.SelectNodes("p[@name='PrimaryRelationship']/o/p[@name='NonTaxableIncomeManager']/o/p[@name='Properties']/a/a-item");
				// Same sizing step for the non-taxable income manager, again one Add per listed
				// a-item.
				for (int l = 0; l < nonTaxPropList.Count; l++)
				{
					pr.NonTaxableIncomeManager.Add(partners);
				}

                // restore properties on all support case objects
                XmlNodeReader nodeRdr = new XmlNodeReader(scElem);
                // The case is the root object on the restore stack, and the reader starts at the
                // support-case element read above.
                RestoreProperties rp = new RestoreProperties(nodeRdr, sc, pm);
                rp.Restore();
			}
			catch (Exception e)
			{
                // Both message and stack trace are logged before rethrowing; the original
                // exception stays reachable as the inner exception.
                mLog.Error("Error while reading case XML data: {0}\n{1}\n", e.Message, e.StackTrace);
                throw new Exception("Error while reading case XML data", e);
			}

			return sc;
		}



		/// <summary>
		/// Formats the line and position of the problem. Errors and warnings are both logged at
		/// error level, and returning normally lets loading and validation continue.
		/// </summary>
		public void onXmlValidationEvent(Object sender, ValidationEventArgs e)
		{
            string text = string.Format("({0}, {1}), {2}\n{3}", 
                                            e.Exception.LineNumber, e.Exception.LinePosition,
                                            e.Message, e.Exception.StackTrace);
		    switch (e.Severity)
		    {
		        case XmlSeverityType.Error:
                    mLog.Error("Error while reading case XML data: {0}\n", text);
		            break;
                case XmlSeverityType.Warning:
                    mLog.Error("Warning while reading case XML data: {0}\n", text);
		            break;
		    }
		}

		/// <summary>
		/// Each Partners a-item's index attribute picks slot 0 or 1, and its o/r oid is looked up
		/// in AllPartners. An index outside 0–1 or an unknown oid throws, and a slot with no item
		/// stays null. Children are taken from every r element of type west.Child at any depth
		/// under Children.
		/// </summary>
		private PersonalRelationship CreatePersonalRelatioship(XmlElement personalRelationshipElem, PeopleMap pm)
		{
			Partner[] partners = new Partner[2];
			foreach (XmlElement partnerElem in personalRelationshipElem.SelectNodes("p[@name='Partners']/a/a-item"))
			{
				int ind = XmlConvert.ToInt32(partnerElem.GetAttribute(CaseXmlWriter.IndexAttributeName));
				XmlElement refElem = partnerElem.SelectSingleNode("o/r") as XmlElement;
				string oid = refElem.GetAttribute(CaseXmlWriter.OidAttributeName);
				partners[ind] = pm.AllPartners[oid];
			}

			PersonalRelationship rel = new PersonalRelationship(partners[0], partners[1]);
			foreach (XmlElement childRefElem in personalRelationshipElem.SelectNodes("p[@name='Children']//r[@type='west.Child']"))
			{
				string childOid = childRefElem.GetAttribute(CaseXmlWriter.OidAttributeName);
				rel.AddChild(pm.AllChildren[childOid]);
			}
			return rel;
		}

		/// <summary>
		/// Loads cases from a database path instead of XML; the conversion itself is done by
		/// SupportTaxDatabase.
		/// </summary>
		public IEnumerable<SupportCase> Read(string sptxDB)
		{
			SupportTaxDatabase db = new SupportTaxDatabase(sptxDB);
			
			return db.ToSupportCase();
		}
	}

	/// <summary>
	/// Id-keyed registries filled by CaseReader and read by RestoreProperties; adding an object
	/// whose id is already present replaces the earlier one. OidMap maps each registered id to
	/// itself.
	/// </summary>
	class PeopleMap
	{
		public Dictionary<string, Partner> AllPartners = new Dictionary<string, Partner>();
		public Dictionary<string, Child> AllChildren = new Dictionary<string, Child>();
		public Dictionary<string, PersonalRelationship> OtherRelationships = new Dictionary<string, PersonalRelationship>();
		public Dictionary<string, TimeshareSchedule> TimeshareSchedules = new Dictionary<string, TimeshareSchedule>();
		public Dictionary<string, string> OidMap = new Dictionary<string, string>();

		public void AddPartner(Partner p)
		{
			OidMap[p.Id] = p.Id;
			AllPartners[p.Id] = p;
		}
		public void AddChild(Child k)
		{
			OidMap[k.Id] = k.Id;
			AllChildren[k.Id] = k;
		}
		public void AddRelationship(PersonalRelationship r)
		{
			OidMap[r.Id] = r.Id;
			OtherRelationships[r.Id] = r;
		}
		public void AddTimeshareSchedule(TimeshareSchedule ts)
		{
			OidMap[ts.Id] = ts.Id;
			TimeshareSchedules[ts.Id] = ts;
		}
	}

    /// <summary>
    /// Walks the support-case XML as a stream and applies each property element to the object on
    /// top of a stack, recursing into nested objects, arrays and dictionaries. Reference elements
    /// are replaced with objects from the PeopleMap.
    /// </summary>
    class RestoreProperties
    {
        protected static NLog.Logger mLogger = NLog.LogManager.GetCurrentClassLogger();

        XmlReader mXmlRdr;
        PeopleMap mPm;
        /// <summary>
        /// Holds the chain from the root case down to the object whose properties are being read;
        /// the top is CurObject and the entry beneath it is CurObjectParent.
        /// </summary>
        StackArray mObjects = new StackArray(5);

        public RestoreProperties(XmlReader rdr, object obj, PeopleMap pm)
        {
            XmlReaderSettings rdrSet = new XmlReaderSettings();
            rdrSet.IgnoreComments = true;
            rdrSet.IgnoreProcessingInstructions = true;
            rdrSet.IgnoreWhitespace = true;
            // Wrapping drops comments, processing instructions and whitespace, so the Read and
            // NodeType checks below see only elements, text and end tags.
            mXmlRdr = XmlReader.Create(rdr, rdrSet);
            mPm = pm;
            mObjects.Push(obj);
        }

        protected object CurObject
        {
            get { return mObjects.Peek(); }
        }
        protected object CurObjectParent
        {
            get 
            {
                // With only the root on the stack there is no parent, so this returns null.
                if (mObjects.Count >= 2)
                    return mObjects[mObjects.Count - 2];
                else
                    return null;
            }
        }

        public virtual void Restore()
        {
            // Positions the reader on the support-case element, whose child property elements
            // ReadObjectElement then consumes.
            mXmlRdr.MoveToContent();

            object curObj = CurObject;
            // The root is never replaced, so the ref result is ignored here.
            ReadObjectElement(ref curObj);
        }

        /// <summary>
        /// Any exception while converting or assigning is logged and swallowed, so one bad value
        /// does not stop the rest of the restore.
        /// </summary>
        protected virtual void SetPropertyOnCurrentObject(PropertyInfo propInfo, string val)
        {
            try
            {
                object curObj = CurObject;

                if (propInfo != null && curObj != null)
                {
                    setPropValue(propInfo, curObj, val);
                }
                else
                {
                    mLogger.Error("Unknown property name {0}.", propInfo.Name);
                }
            }
            catch (Exception e)
            {
                mLogger.Error("Exception while setting a properties value: {0}\n{1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Collects type, oid and isnull attributes. When isnull is true the result is null;
        /// otherwise the type name selects the registry to look in. An unknown type yields null,
        /// and an unknown oid throws KeyNotFoundException.
        /// </summary>
        protected virtual object ReadRefElement()
        {
            object refObj = null;

            // read type attr
            string typeName = null;
            string oid = null;
            string isNull = null;
            while (mXmlRdr.MoveToNextAttribute())
            {
                if (mXmlRdr.Name == CaseXmlWriter.TypeAttributeName)
                    typeName = mXmlRdr.Value;
                else if (mXmlRdr.Name == CaseXmlWriter.OidAttributeName)
                    oid = mXmlRdr.Value;
                else if (mXmlRdr.Name == CaseXmlWriter.IsNullAttributeName)
                    isNull = mXmlRdr.Value;
            }
            // Returns from the attributes to the element so Skip below passes over the whole ref
            // element.
            mXmlRdr.MoveToElement();

            if (isNull != null && Boolean.Parse(isNull))
            {
                refObj = null;
            }
            else
            {
                // resolve reference
                if (typeName == typeof(Partner).FullName)
                    refObj = mPm.AllPartners[oid];
                else if (typeName == typeof(Child).FullName)
                    refObj = mPm.AllChildren[oid];
                else if (typeName == typeof(PersonalRelationship).FullName)
                    refObj = mPm.OtherRelationships[oid];
                else
                    refObj = null;
            }

            // move past the end of element
            mXmlRdr.Skip();

            return refObj;
        }

        /// <summary>
        /// Called with the reader on an object element. If its first child is a ref element, the
        /// resolved object replaces refObject and true is returned so the caller can assign it.
        /// Otherwise successive property elements update the current object in place and false is
        /// returned.
        /// </summary>
        protected virtual bool ReadObjectElement(ref object refObject)
        {
            bool assignRefObject = false;

            if (mXmlRdr.Read())
            {
                if (mXmlRdr.Name == CaseXmlWriter.RefElementName)
                {
                    refObject = ReadRefElement();
                    assignRefObject = true;
                }
                else
                {
                    do
                    {
                        ReadPropertyElement();
                    } while (mXmlRdr.NodeType == XmlNodeType.Element &&
                        mXmlRdr.Name == CaseXmlWriter.PropertyElementName);
                }
            }
            // Consumes the object element's closing tag, leaving the reader on whatever follows
            // it.
            mXmlRdr.ReadEndElement();

            return assignRefObject;
        }

        /// <summary>
        /// Finds the named property on the current object by reflection. A primitive child is
        /// converted and assigned. An object, dictionary or array child is handled with the
        /// property's current value pushed as the new current object.
        /// </summary>
        protected virtual void ReadPropertyElement()
        {
            // read name and index attributes
            string propName = null;
            string indStr = null;
            string isNull = null;
            while (mXmlRdr.MoveToNextAttribute())
            {
                if (mXmlRdr.Name == CaseXmlWriter.NameAttributeName)
                    propName = mXmlRdr.Value;
                if (mXmlRdr.Name == CaseXmlWriter.IndexAttributeName)
                    indStr = mXmlRdr.Value;
                if (mXmlRdr.Name == CaseXmlWriter.IsNullAttributeName)
                    isNull = mXmlRdr.Value;
            }
            mXmlRdr.MoveToElement();

            // look up property info
            PropertyInfo propInfo = CurObject.GetType().GetProperty(propName);
            // An unknown property name skips the whole element and logs it, so reading continues
            // with the next sibling.
            if (CurObject == null || propInfo == null)
            {
                mXmlRdr.Skip();
                mLogger.Error(string.Format("Could not get property named {0} from CurObject {1}.", propName, CurObject.GetType().Name));
                return;
            }
            // if empty element, skip to end
            if (mXmlRdr.IsEmptyElement)
            {
                // An empty property element sets the value to null only when isnull is true;
                // without it the existing value is kept.
                if (isNull != null && Boolean.Parse(isNull))
                    SetPropertyOnCurrentObject(propInfo, null);
                mXmlRdr.Skip();
            }
            else
            {
                // Steps inside the property element onto its single value child.
                mXmlRdr.ReadStartElement(CaseXmlWriter.PropertyElementName);

                // if empty element, skip to end
                if (mXmlRdr.IsEmptyElement)
                {
                    if (isNull != null && Boolean.Parse(isNull))
                        SetPropertyOnCurrentObject(propInfo, null); 
                    mXmlRdr.Skip();
                }
                else
                {

                    // validate element type is primitive
                    if (mXmlRdr.NodeType == XmlNodeType.Element)
                    {
                        if (mXmlRdr.Name == CaseXmlWriter.PrimitiveElementName)
                        {
                            // set property value on object to string value
                            string valStr = mXmlRdr.ReadElementContentAsString();
                            SetPropertyOnCurrentObject(propInfo, valStr);
                        }
                        else
                        {
                            // Keeps the owner, because after the push below CurObject becomes the
                            // property's value.
                            object o2 = CurObject;
                            object obj = propInfo.GetValue(CurObject, null);
                            mObjects.Push(obj);

                            if (mXmlRdr.Name == CaseXmlWriter.ObjectElementName)
                            {
                                // Only a ref element replaces the value; otherwise the existing
                                // object was modified through the reference already held by the
                                // property.
                                if (ReadObjectElement(ref obj))
                                {
                                    propInfo.SetValue(o2, obj, null);
                                }
                            }
                            else if (mXmlRdr.Name == CaseXmlWriter.DictElementName)
                            {
                                ReadDictionaryElement(propInfo);
                            }
                            else if (mXmlRdr.Name == CaseXmlWriter.ArrayElementName)
                            {
                                ReadArrayElement(propInfo);
                            }

                            // Restores the owner as CurObject for the next sibling property.
                            mObjects.Pop();
                        }
                    }
                }

                // Consumes the property element's end tag.
                mXmlRdr.ReadEndElement();
            }
        }


        /// <summary>
        /// CurObject here is the list the caller pushed. Each a-item is written back into the
        /// existing slot named by its index, and items with no index (reported as -1) are left out.
        /// </summary>
        private void ReadArrayElement(PropertyInfo propInfo)
        {
            if (propInfo != null)
            {
                IList objList = CurObject as IList;

                if (!mXmlRdr.IsEmptyElement)
                {
                    if (mXmlRdr.ReadToDescendant(CaseXmlWriter.ArrayItemElementName))
                    {
                        do
                        {
                            int ind;
                            object v = ReadArrayItemElement(out ind);
                            if (ind >= 0)
                                objList[ind] = v;
                        } while (mXmlRdr.NodeType == XmlNodeType.Element);
                    }
                    mXmlRdr.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// Reads the item's index, pushes the element already at that slot and restores it from the
        /// nested object element. A ref there replaces it in the returned value.
        /// </summary>
        private object ReadArrayItemElement(out int index)
        {
            object refObj = null;
            string indStr = mXmlRdr[CaseXmlWriter.IndexAttributeName];
            if (indStr != null)
            {
                index = Int32.Parse(indStr);

                IList objList = CurObject as IList; 
                refObj = objList[index];
                mXmlRdr.ReadToDescendant(CaseXmlWriter.ObjectElementName);
                mObjects.Push(refObj);
                ReadObjectElement(ref refObj);
                mObjects.Pop();
                mXmlRdr.ReadEndElement();
            }
            else
            {
                // A missing index attribute is reported as -1, so the caller writes nothing for
                // this item.
                index = -1;
                mLogger.Error("Cannot get 'index' attribute from <a-item> element.");
            }

            return refObj;
        }

        /// <summary>
        /// CurObject is the dictionary. For each d-entry the key is read, turned into an oid string
        /// or converted to the dictionary's generic key type, e.g. key text "2" becomes int 2 for
        /// an int-keyed dictionary, and then the value element is read into that key.
        /// </summary>
        private void ReadDictionaryElement(PropertyInfo propInfo)
        {
            if (propInfo != null)
            {
                IDictionary dict = CurObject as IDictionary;

                if (!mXmlRdr.IsEmptyElement)
                {
                    if (mXmlRdr.ReadToDescendant(CaseXmlWriter.DictEntryElementName))
                    {
                        do {
                            object k = null;
                            bool kIsOid = false;
                            if (mXmlRdr.ReadToDescendant(CaseXmlWriter.KeyElementName))
                            {
                                k = ReadKeyElement(out kIsOid);
                            }
                            try
                            {
                                if (kIsOid)
                                    k = k.ToString();
                                else
                                    if (dict.GetType().IsGenericType)
                                        k = Convert.ChangeType(k, dict.GetType().GetGenericArguments()[0]);
                                // Indexing the dictionary here makes a key of the wrong type or a
                                // null key throw inside this try, where it is logged.
                                var v = dict[k];
                            }
                            catch (Exception e)
                            {
                                mLogger.ErrorException("Exception while reading a dictionary element", e);
                            }
                            ReadValueElement(dict, k);
                        } while (mXmlRdr.ReadToNextSibling(CaseXmlWriter.DictEntryElementName));
                    }
                    mXmlRdr.ReadEndElement();
                }
            }
        }

        /// <summary>
        /// The reader is on the v element. A primitive value is converted to the dictionary's
        /// generic value type, e.g. "12.5" becomes 12.5m for decimal values, and a failed
        /// conversion is logged and leaves the entry alone. An object value is restored from the
        /// entry's current value and stored back, so a ref replaces it.
        /// </summary>
        private void ReadValueElement(IDictionary d, object k)
        {
            // A null value is written as an empty v element with isnull set.
            if (mXmlRdr.IsEmptyElement)
            {
                d[k] = null;
                mXmlRdr.Skip();
                return;
            }
            mXmlRdr.ReadStartElement();

            // validate element type is primitive
            if (mXmlRdr.Name == CaseXmlWriter.PrimitiveElementName)
            {
                try
                {
                    string valStr = mXmlRdr.ReadElementContentAsString();
                    Type t = d.GetType().GetGenericArguments()[1];
                    d[k] = Convert.ChangeType(valStr, t);
                }
                catch (Exception e)
                {
                    mLogger.ErrorException("Exception while reading a dictionary value", e);
                }
            }
            else
            {
                object obj = d[k];

                mObjects.Push(obj);
                ReadObjectElement(ref obj);
                d[k] = obj;
                mObjects.Pop();
            }

            mXmlRdr.ReadEndElement();
        }

        private object ReadKeyElement(out bool keyIsOid)
        {
            keyIsOid = false;
            // The isoid attribute tells the caller to use the key's string form rather than
            // converting it to the key type.
            if (mXmlRdr.MoveToAttribute(CaseXmlWriter.IsOidAttributeName))
            {
                keyIsOid = Boolean.Parse(mXmlRdr.Value);
            }
            mXmlRdr.MoveToElement();

            mXmlRdr.ReadStartElement(CaseXmlWriter.KeyElementName);

            // A primitive key comes back as its text, a ref key as the resolved object, and any
            // other content as null.
            object keyObj = null;
            if (mXmlRdr.Name == CaseXmlWriter.PrimitiveElementName)
            {
                keyObj = mXmlRdr.ReadElementString();
            }
            else if (mXmlRdr.Name == CaseXmlWriter.RefElementName)
            {
                keyObj = ReadRefElement();
            }
            mXmlRdr.ReadEndElement();
            return keyObj;
        }

        /// <summary>
        /// A null string sets the property to null; any other text is converted to the property's
        /// type by XmlTk before assigning.
        /// </summary>
        protected void setPropValue(PropertyInfo propInfo, object obj, string valStr)
        {
            object value = null;
            if (valStr != null)
            {
                value = XmlTk.XmlConvert(valStr, propInfo.PropertyType);
            }
            propInfo.SetValue(obj, value, null);
        }

    }
}
