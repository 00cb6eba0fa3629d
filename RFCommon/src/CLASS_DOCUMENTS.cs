/*
 * Plain containers for what a report or transfer document prints: a date, a company name, a
 * campaign and the lists of objects involved. The transfer document stores responsible and zone
 * IDs. It resolves them on every read by searching the shared lists reached through GM.gm, so the
 * returned objects come from the lists as they stand at that moment. The list properties start
 * empty, except Members in Document_CampaignOrder.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using TetrFramework;

namespace RFCommon
{    
    public class Document_AllReport
    {
        public DateTime Date { get; set; }
        public string CompanyName { get; set; }
        public List<IndividualObject> IndividualObjects { get; set; } = new List<IndividualObject>();
        public List<IndividualObject> MissingAndAdditionalIndividualObjects { get; set; } = new List<IndividualObject>();
        public int IDCampaign { get; set; }
        public Campaign Campaign { get; set; }
    }

    public class Document_InventoryTransfer
    {
        public DateTime Date { get; set; }
        public string CompanyName { get; set; }
        public int? IDSenderResponsible { get; set; }
        
        public Responsible SenderResponsible
        {
            get
            {
                // FirstOrDefault returns null when the ID is null or when no responsible in the
                // list has that ID, so callers must allow for a null Responsible. The same holds
                // for the three lookups below.
                return GM.gm.__RESPONSIBLES.FirstOrDefault(o => o.ID == IDSenderResponsible);
            }
        }

        public int? IDReceiverResponsible { get; set; }
        public Responsible ReceiverResponsible
        {
            get
            {
                return GM.gm.__RESPONSIBLES.FirstOrDefault(o => o.ID == IDReceiverResponsible);
            }
        }

        public int? IDZoneSender { get; set; }
        public Zone ZoneSender
        {
            get
            {
                // Zones are matched the same way against the shared zone list, and each read
                // searches it again.
                return GM.gm.__ZONES.FirstOrDefault(o => o.ID == IDZoneSender);
            }
        }

        public int? IDZoneReceiver { get; set; }
        public Zone ZoneReceiver
        {
            get
            {
                return GM.gm.__ZONES.FirstOrDefault(o => o.ID == IDZoneReceiver);
            }
        }
        public List<IndividualObject> IndividualObjects { get; set; } = new List<IndividualObject>();
        public List<Transaction> Transactions { get; set; } = new List<Transaction>();

        public int IDCampaign { get; set; }
        /// <summary>
        /// PrintCount is nullable, so a document that carries no count reads as null rather than 0.
        /// </summary>
        public int? PrintCount { get; set; }
        public Campaign Campaign { get; set; }

    }

    public class Document_AllByObjectFamilyReport
    {
        public DateTime Date { get; set; }
        public string CompanyName { get; set; }
        public List<ObjectFamily> ObjectFamilis { get; set; }=new List<ObjectFamily>();
        public List<IndividualObject> IndividualObjects { get; set; } = new List<IndividualObject>();
    }

    public class Document_CampaignOrder
    {
        public int MainResponsibleID { get; set; }
        /// <summary>
        /// Unlike the list properties of the other documents, Members starts as null and must be
        /// assigned before items are added.
        /// </summary>
        public List<int> Members { get; set; }
    }

}
