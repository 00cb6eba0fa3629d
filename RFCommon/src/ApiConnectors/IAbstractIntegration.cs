/*
 * Defines the contract each vendor integration fulfils. Fetch methods return inventory rows, life
 * cycles, responsibles, zones and object collections, and matching Fetched* properties can hold
 * those results between calls. Import filters, push/pull flags, a text response, a severity-tagged
 * log list, and start, completion and message events let a caller drive and watch an update. Enums
 * alongside it name request verbs, the supported vendors and the raw properties a row can map to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using TetrFramework;
using System.IO.Ports;

namespace RFCommon.ApiConnectors
{
    public interface IAbstractIntegration
    {
        IntegrationVendor Vendor { get; set; }
        bool IsInPush { get; set; }
        bool IsInPull { get; set; }
        event EventHandler UpdateCompletedEvent;

        event EventHandler UpdateStartedEvent;
        event EventHandler<SayEventArgs> SayEvent;

        string ResponseAsText { get; set; }


        bool ImportOnlyNew { get; set; }
        bool ImportOnlyActive { get; set; }
        
        List<LifeCycle> FetchedLifeCycles { get; set; }
        List<RawObjectRow> FetchedRawRows { get; set; }
        List<Responsible> FetchedResponsibles { get; set; }
        List<Zone> FetchedZones { get; set; }
        List<ObjectFamily> FetchedCategories { get; set; }
        ObservableCollection<ObjectFamily> FetchedObjects { get; set; }
        ObservableCollection<IndividualObject> FetchedIndividualObjects { get; set; }


        /// <summary>
        /// Takes its raw input as object, so each implementation decides which input type it
        /// accepts and parses.
        /// </summary>
        Task<List<RawObjectRow>> GetRawInventoryTableAndMap(Object rawString);


        Task<List<LifeCycle>> GetLifeCyclesTable();

        Task<List<Responsible>> GetResponsableTable();

        Task<List<Zone>> GetZonesTable();

        Task<ObservableCollection<ObjectFamily>> GetObjects();

        Task<ObservableCollection<IndividualObject>> GetIndividualObjects();
        Task ProcessRawData();


        List<(string,SeverityLevel)> IntegrationLogs { get; set; }


        LifeCycle GetIDLifeCycleFromString(string lifecyclestring);



    }


    public enum RequestVerb
    {
        GET = 0, POST = 1, PATCH = 2,

        UPDATE = 3,
        PUT = 4
    }

    public enum IntegrationVendor
    {
        [Description("None")]
        None = 0, 

        [Description("XLo")]
        ExcelOld = 1, 

        [Description("XL>>")]
        Excel = 2,

        [Description("AS")]
        ArmSoft = 3,

        [Description("1CLnk")]
        Link1C = 4,

        [Description("1COne")]
        OneSoft1C = 5,
    }

    /// <summary>
    /// Values are grouped in tens per entity, with the name at the round value and its code one
    /// above, e.g. Zone 10 and ZoneCode 11.
    /// </summary>
    public enum RawProperty
    {
        None = 0,
        IDInventory = 1,        
        Zone = 10, ZoneCode = 11, 
        Responsible = 20, ResponsibleCode = 21, 
        Object = 30, ObjectCode = 31, Category = 40, CategoryCode = 41, 
        LifeCycle = 50
    }
}
