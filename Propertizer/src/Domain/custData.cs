/*
 * Pairs a string key with an integer value; both start unset.
 */
namespace Propertizer.Domain {
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class custData {

        public custData() {
        }

        public string custKey { get; set; }

        public int custVal { get; set; }
    }
}
