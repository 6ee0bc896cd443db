namespace Propertizer.Domain {
    using System;

    /// <summary>
    /// What a party's separate estate owes the other party's separate estate.
    /// </summary>
    [Serializable]
    public class SeparateReceivables {

        public SeparateReceivables() {
            rcvbl = new SeparateReceivable();
        }

        public SeparateReceivable rcvbl { get; set; }
    }
}
