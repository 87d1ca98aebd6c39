/*
 * Carries a chart's basic settings through data-contract serialization; only members marked
 * DataMember are serialized, under the contract namespace set on the class.
 */
using System;
using System.Runtime.Serialization;

namespace Mesa {
    [DataContractAttribute(Namespace = "www.Torlaro.com")]
    public class MesaChartSettingsBase {
        [DataMember]
        public Guid ChartId { get; set; }
        [DataMember]
        public string ChartName { get; set; }
        [DataMember]
        public ChartType ChartType { get; set; }
        [DataMember]
        public bool HasSeries { get; set; }
        [DataMember]
        public int ObjectType { get; set; }
        [DataMember]
        public string ErrorText { get; set; }

    }
}
