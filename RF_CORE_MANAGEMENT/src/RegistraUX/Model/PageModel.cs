/*
 * Plain settable property bag; each view model that creates its own instance keeps values separate
 * from every other instance.
 */
using System;

namespace RegistraUX.Model
{
    public class PageModel
    {
        public int CustomerCount { get; set; }

        public string ProductStatus { get; set; }

        public DateTime OrderDate { get; set; }

        public decimal TransactionValue { get; set; }

        public DateTime ShipmentDelivery { get; set; }

        public bool LocationStatus { get; set; }
    }
}
