namespace RFCommon
{
    /// <summary>
    /// Գործածվող սարքի բնութագիրը 
    /// </summary>
    public class WorkingDevice
    {
        public int ID { get; set; }

        public string Model { get; set; }

        public string Description { get; set; }

        public byte NumberOfAntennas { get; set; }

        public string ProtocolType { get; set; }








        /// <summary>
        /// Մողելի անվան և նկարագրի մեկ տողի տեսքի արժեքը
        /// </summary>
        public string ModelAndDescription { get { return Model + " | " + Description; } }
    }
}
