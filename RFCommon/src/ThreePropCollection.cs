/*
 * Groups one zone, one mobile equipment item and one individual object as three settable
 * references, with no logic.
 */
using System;

namespace RFCommon
{
    public class ThreePropCollection
    {
        public Zone Zone
        {
            get; set;
        }

        public MobileEquipment MobileEquipment
        {
            get; set;
        }
        public IndividualObject Object
        {
            get; set;
        }

    }
}
