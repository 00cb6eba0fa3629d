/*
 * Turns the ArmSoft fixed-asset list response into the application's raw import rows, and maps
 * ArmSoft state labels to lifecycle values. GetRawInventoryTableAndMap deserializes the response
 * text into ArmSoftIntegrationApi.InventoryListResponse on a pool thread. It drops rows according
 * to the ImportOnlyNew and ImportOnlyActive flags, then stores the mapped rows in FetchedRawRows
 * and returns that list. Bad or missing input is reported as a red toast, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TetrFramework;

namespace RFCommon.ApiConnectors
{
    public class ArmSoftIntegration : AbstractIntegration
    {
        public ArmSoftIntegration() : base()
        {
            Vendor = IntegrationVendor.ArmSoft;
        }
        /// <summary>
        /// Matching is exact and case-sensitive, with one Armenian and one English label per state.
        /// Any other text, including null or "In Use" with a capital U, falls to
        /// MissingRecentLists.
        /// </summary>
        public override LifeCycle GetIDLifeCycleFromString(string lifecyclestring)
        {
            switch (lifecyclestring)
            {
                case "Դուրս գրված":     // Armenian
                    return LifeCycle.WriteOff;
                case "Writen-off":     // English
                    return LifeCycle.WriteOff;
                case "Շահագործվող":    // Armenian
                    return LifeCycle.Using;
                case "In use":          // English
                    return LifeCycle.Using;
                case "Շահագ.չհանձնված":
                    return LifeCycle.New;
                case "Not placed in operation":     // English
                    return LifeCycle.New;
                default:
                    return LifeCycle.MissingRecentLists;
            }
        }

        /// <summary>
        /// rawObject is used only through ToString(), so any object whose text is the JSON body
        /// works, such as the string returned by GetArmSoftIntegrationInventoryListAsString.
        /// </summary>
        public override async Task<List<RawObjectRow>> GetRawInventoryTableAndMap(object rawObject)
        {
            string responseText;
            List<RawObjectRow> objectRows = new List<RawObjectRow>();
            if (rawObject != null)
            {
                responseText = rawObject.ToString();
                // Deserializing and mapping run on a pool thread. FetchedRawRows is assigned
                // inside the task, so it is set before the await completes and the method returns.
                await Task.Run(() =>
                {
                    ArmSoftIntegrationApi.InventoryListResponse jsonObj = null;
                    try
                    {
                        jsonObj = Newtonsoft.Json.JsonConvert
                            .DeserializeObject<ArmSoftIntegrationApi.InventoryListResponse>(responseText);
                    }
                    catch
                    {
                        // A malformed body leaves jsonObj null, so the task still goes on and
                        // assigns the empty list to FetchedRawRows.
                        GM.gm.OnToast(new RFAlert
                        {
                            Message = "ERRDES1: Cannot retrieve data from the response",
                            Color = ColorEnum.Red
                        });
                    }

                    if (jsonObj != null)
                    {
                        foreach (var row in jsonObj.rows)
                        {
                            // With ImportOnlyNew, a row whose FANum is already a key in the
                            // individual-objects dictionary is skipped. A row with a null FANum is
                            // never looked up and is kept.
                            if (ImportOnlyNew && row.FANum != null && GM.gm.__OBJECTS_INDIVIDUAL_DIC.TryGetValue(row.FANum, out _))
                            {
                                continue;
                            }
                            
                            // These comparisons are case-insensitive only for the two written-off
                            // labels. The "Չի" prefix check is case-sensitive, and a row with a null
                            // FAState is kept.
                            if (ImportOnlyActive && row.FAState != null && (row.FAState.ToLower() == "writen-off" || row.FAState.ToLower() == "դուրս գրված" || row.FAState.StartsWith("Չի")))
                            {
                                continue;
                            }

                            // Code fields go through GetNotEmptyString, so a blank code becomes a
                            // placeholder such as "-no zone id-" and an apostrophe becomes a
                            // backtick. Name fields are copied unchanged, and a missing RelYear
                            // becomes 0.
                            objectRows.Add(new RawObjectRow()
                            {
                                IDInventory = row.FANum,
                                IDObjectExternal = row.FACard.GetNotEmptyString(RawProperty.ObjectCode),
                                ObjectName = row.Name,
                                CategoryName = row.FAUniGrp,
                                IDZoneExternal = row.Locate.GetNotEmptyString(RawProperty.ZoneCode),
                                ZoneName = row.LocName,
                                IDCategoryExternal = row.FAType.GetNotEmptyString(RawProperty.CategoryCode),
                                IDResponsibleExternal = row.MatResp.GetNotEmptyString(RawProperty.ResponsibleCode),
                                ResponsibleName = row.MatRespName,
                                Comment = row.Comment,
                                LifeCycle = row.FAState,
                                TagsExternal = row.FALabel,
                                Active = row.Arhiv,
                                BrandMark = (row.BRANDMARK),
                                EName = row.EName,
                                FALabel = row.FALabel,
                                FAOwnTyp = row.FAOwnTyp,
                                FAssMark = row.FAssMark,
                                RelYear = row.RelYear.GetValueOrDefault(),
                                fISN = row.fISN,
                                InputDate = row.InputDate,
                                TechPass = row.TechPass,
                                SerialNumberExternal = row.SerialNumber
                            });
                        }

                    }

                    FetchedRawRows = objectRows;
                });
            }
            else
            {
                // For a null response, FetchedRawRows is not reassigned, so the method returns
                // whatever list it held from an earlier call.
                GM.gm.OnToast(new RFAlert
                {
                    Message = "ERRDES2: Cannot retrieve data from the response, as the response is empty",
                    Color = ColorEnum.Red
                });
            }
            return await Task.FromResult(this.FetchedRawRows);
        }

        public override string ToString()
        {
            return base.ToString();
        }
    }
}
