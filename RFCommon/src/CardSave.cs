/*
 * Saves the shared current campaign or current category (GM.gm.__CURRENT_CAMPAIGN,
 * gm.__CURRENT_CATEGORY) to the database, using SQL text built from its properties. Each save runs
 * the same chain. It rejects an empty name. It computes the differences against the caller's
 * snapshot. It checks GM's cached list for a clash, ignoring case. It then inserts when ID is 0
 * and updates otherwise. On success it writes a TetrServerActions log entry and refreshes the
 * cached list. Every outcome is shown with GM.gm.OnToast, and some also go through the optional
 * status callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TetrFramework;
using static RFCommon.GM;

namespace RFCommon
{
    /// <summary>
    /// The campaign and category saves, shared by the main window's cards (CardCampaign,
    /// CardObjectCategory) and the New UX cards (CampaignCardVM, CategoryCardVM), so their checks,
    /// SQL and list reloads live in one place. Each caller keeps its own load-time snapshot for the
    /// change log and its own status line.
    /// </summary>
    public static class CardSave
    {
        /// <summary>
        /// Saves GM.gm.__CURRENT_CAMPAIGN. Returns true when saved, so the caller takes a new snapshot;
        /// status gets the outcome for the caller's status line.
        /// </summary>
        public static async Task<bool> SaveCampaign(object originalInstance, Action<bool> status = null)
        {
            // A null or empty name stops here, before any diff, lookup or SQL, so nothing is
            // written and nothing is logged.
            if (string.IsNullOrEmpty(GM.gm.__CURRENT_CAMPAIGN.CampaignName)) { status?.Invoke(false); GM.gm.OnToast(new RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = ColorEnum.Error }); return false; }
            // The differences are taken before the insert assigns an ID, and the same set is
            // passed to SaveLog in both the insert and the update branch.
            var ObjectDifferences = ClassComparer.GetDifferenceOfClassInstances(originalInstance, GM.gm.__CURRENT_CAMPAIGN);

            // An ID of 0 means the campaign has no database row yet. Any other value is treated as
            // the row ID to update.
            if (GM.gm.__CURRENT_CAMPAIGN.ID == 0)
            {
                // The clash check compares lower-cased names over all cached campaigns. For
                // example, a new "Summer" matches a cached "summer", so nothing is inserted.
                if (GM.gm.__CAMPAIGNS.FirstOrDefault(c => c.CampaignName.ToLower() == GM.gm.__CURRENT_CAMPAIGN.CampaignName?.ToLower()) is null) {
                    // These fallbacks only fill the local variables. The SQL below still writes
                    // NULL whenever the property itself is null, so DateTime.Now is only a
                    // placeholder value for the formatting calls.
                    DateTime sDate = GM.gm.__CURRENT_CAMPAIGN.StartDate ?? DateTime.Now;
                    DateTime eDate = GM.gm.__CURRENT_CAMPAIGN.EndDate ?? DateTime.Now;
                    #region Insert the campaign
                    // The INSERT and the SELECT of SCOPE_IDENTITY run in one transaction, so the
                    // scalar returned is the identity just generated. A null IDParent becomes
                    // NULL. Single quotes in the name are doubled, so O'Brien becomes O''Brien.
                    // Dates are sent as style-120 text with both date and time.
                    string insertQuery = $@"BEGIN TRAN CAMP2
                        INSERT INTO [{GM.DBSettings.DB}].[dbo].[Campaigns] (IDParent, CampaignName, StartDate, EndDate, Created) 
                            VALUES  ({GM.gm.__CURRENT_CAMPAIGN.IDParent?.ToString() ?? "NULL"}, N'{GM.gm.__CURRENT_CAMPAIGN.CampaignName?.Replace("'", "''")}', 
                            { (GM.gm.__CURRENT_CAMPAIGN.StartDate is null ? "NULL" : (" CONVERT(datetime,'" + sDate.ToString("yyyy-MM-dd HH:mm:ss") + "',120)"))}, 
                            {( GM.gm.__CURRENT_CAMPAIGN.EndDate is null ? "NULL" : (" CONVERT(datetime, '" + eDate.ToString("yyyy-MM-dd HH:mm:ss") + "', 120)"))}, CURRENT_TIMESTAMP);
                        SELECT CAST(SCOPE_IDENTITY() AS INT);   
                     COMMIT TRAN CAMP2";
                    // A null or empty scalar means no ID came back, so the save is reported as
                    // failed and nothing is logged.
                    var newId = Actions.PopulateSCALAR(insertQuery)?.ToString();
                    if (string.IsNullOrEmpty(newId)) { status?.Invoke(false); GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error }); return false; }
                    // Storing the new ID makes the next save of this campaign take the update
                    // branch.
                    GM.gm.__CURRENT_CAMPAIGN.ID = Convert.ToInt32(newId);
                    #endregion
                    //ADD TO SERVER!
                    await TetrServerActions.SaveLog(GM.gm.__CURRENT_CAMPAIGN.GetType(), GM.gm.__CURRENT_CAMPAIGN.ID, GM.gm.__CURRENT_USER.ID, OperationNature.NewEntry, TetrDocTypes.Campaign, GM._DB_, ObjectDifferences);
                    status?.Invoke(true);
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Done });
                    // The campaign goes into the cache only after the insert and the log entry
                    // have completed.
                    GM.gm.__CAMPAIGNS.Add(GM.gm.__CURRENT_CAMPAIGN.XmlSerializeToString().XmlDeserializeFromString<Campaign>());
                    return true;
                }
                else
                {
                    // Another cached campaign already uses this name, so nothing is written and
                    // status gets false.
                    status?.Invoke(false);
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_GUYQAGRUMY_ARDEN_KA", Color = ColorEnum.Alert });
                }
            }
            else if (GM.gm.__CAMPAIGNS.FirstOrDefault(c => c.CampaignName.ToLower() == GM.gm.__CURRENT_CAMPAIGN.CampaignName?.ToLower() && c.ID!= GM.gm.__CURRENT_CAMPAIGN.ID) is null)
            {
                // The placeholders are filled by string.Format: {0} database, {1} escaped name,
                // {2} and {3} the dates or NULL, {4} the ID. Here the dates are formatted
                // "yyyy-MM-dd" only, so any time of day is not written, unlike the insert.
                string updateQuery = @"UPDATE [{0}].[dbo].[Campaigns]  
                      SET CampaignName=N'{1}'
                        ,StartDate={2} 
                        ,EndDate={3} 
                         WHERE ID={4}";

                // The boolean from PopulateNonQuery alone decides between the saved and not-saved
                // outcomes. The log entry uses OperationNature.Edit.
                if (Actions.PopulateNonQuery(
                    string.Format(updateQuery,
                        GM.DBSettings.DB,
                        GM.gm.__CURRENT_CAMPAIGN.CampaignName?.Replace("'", "''"),
                        (GM.gm.__CURRENT_CAMPAIGN.StartDate == null ? "NULL" : "CONVERT(datetime,'" + (GM.gm.__CURRENT_CAMPAIGN.StartDate ?? DateTime.Now).ToString("yyyy-MM-dd") + "',120)"),
                        (GM.gm.__CURRENT_CAMPAIGN.EndDate == null ? "NULL" : "CONVERT(datetime,'" + (GM.gm.__CURRENT_CAMPAIGN.EndDate ?? DateTime.Now).ToString("yyyy-MM-dd") + "',120)"),
                        GM.gm.__CURRENT_CAMPAIGN.ID
                        )
                    ))
                {
                    await TetrServerActions.SaveLog(GM.gm.__CURRENT_CAMPAIGN.GetType(), GM.gm.__CURRENT_CAMPAIGN.ID, GM.gm.__CURRENT_USER.ID, OperationNature.Edit, TetrDocTypes.Campaign, GM._DB_, ObjectDifferences);
                    status?.Invoke(true);
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_SAVED", Color = ColorEnum.Done });
                    return true;
                }
                else 
                {
                    status?.Invoke(false);
                    GM.gm.OnToast(new RFAlert() { MessageResource = "C_NOT_SAVED", Color = ColorEnum.Error });
                } 
            }
            else
            {
                // The name matches a different cached campaign (same name, other ID), so the
                // update is not attempted.
                status?.Invoke(false);
                GM.gm.OnToast(new RFAlert() { MessageResource = "C_GUYQAGRUMY_ARDEN_KA", Color = ColorEnum.Alert });
            }
            // Every path that did not save ends here with false.
            return false;
        }

        /// <summary>
        /// Saves gm.__CURRENT_CATEGORY. Returns true when saved, so the caller takes a new snapshot;
        /// status gets the outcome only where CardObjectCategory has always shown it (an empty name and
        /// the edit branch).
        /// </summary>
        public static async Task<bool> SaveCategory(object originalInstance, Action<bool> status = null)
        {
            // mode is fixed at "1", so OF is the current category. The same "1" is written into
            // the IsCategory column by the INSERT below.
            string mode = "1";
            ObjectFamily OF = new ObjectFamily();

            if (mode == "0") { OF = gm.__CURRENT_OBJECT_FAMILY; }
            if (mode == "1") { OF = gm.__CURRENT_CATEGORY; }

            // An empty external code is replaced on the category object itself by the placeholder
            // "-no cat id-". The clash checks skip that placeholder, so any number of categories
            // can carry it.
            if (string.IsNullOrEmpty(OF.IDext))
            {
                OF.IDext = "-no cat id-";
            }

            if (string.IsNullOrEmpty(OF.ObjectFamilyName))
            {
                status?.Invoke(false);
                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NAME_CANNOT_BE_EMPTY", Color = TetrFramework.ColorEnum.warning });
                return false;
            }


            // Since mode is "1", the current category and OF are the same object here.
            var ObjectDifferences = TetrFramework.ClassComparer.GetDifferenceOfClassInstances(originalInstance, gm.__CURRENT_CATEGORY);


            if (OF.ID == 0)//ده عملية إضافة جديدة
            {
                // The insert path rejects a name equal, ignoring case, to any cached category, and
                // only then checks the external code.
                if (gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower()) == null)
                {
                    // The external code clashes only when it is identical (case-sensitive) and is
                    // not the placeholder.
                    if (gm.__CATEGORIES.FirstOrDefault(o => o.IDext == OF.IDext && o.IDext != "-no cat id-") == null)
                    {
                        // Single quotes are doubled so that names and codes containing apostrophes
                        // stay valid SQL. The SELECT after the INSERT returns the inserted ID, and
                        // that ID is taken as the new row's ID.
                        string insertCategoryQuery = @"BEGIN TRAN OBJFAM3
                         INSERT INTO [" + GM._DB_ + @"].[dbo].[ObjectFamilies] 
                           ([ObjectFamilyName],[IDExt],[HasTag],[HasBarcode],[IsDeleted],[IsCategory],[IDCategory],
                            [Icon],[Image],[Color])  
                            VALUES (N'" + OF.ObjectFamilyName.Replace("'", "''") + @"'
                                    ,N'" + OF.IDext.Replace("'", "''") + @"'
                                    ," + (OF.HasTag == true ? "1" : "0") + @"
                                    ," + (OF.HasBarcode == true ? "1" : "0") + @"
                                    ," + (OF.IsDeleted == true ? "1" : "0") + @"
                                    ," + mode + @"
                                    ," + (OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL") + @"
                                    ," + ((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL") + @"
                                    ," + ((OF.ImageClass.ImageBin?.Length ?? 0) > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL") + @"
                                    ," + (OF.Color != null ? "'" + OF.Color.ToString().Replace("'", "''") + @"'" : "NULL") + @"
                                    );
                            SELECT CAST(SCOPE_IDENTITY() AS INT);
                        COMMIT TRAN OBJFAM3";

                        // TryParse leaves Result at 0 when the scalar is null or not a number, so
                        // only a positive identity counts as success.
                        int Result = 0;
                        int.TryParse(Actions.PopulateSCALAR(insertCategoryQuery)?.ToString(), out Result);
                        if (Result > 0)
                        {
                            // The ID is set before SaveLog, so the log entry carries the new ID.
                            OF.ID = Result;
                            if (mode == "1")
                            {
                                await TetrServerActions.SaveLog(
                                gm.__CURRENT_CATEGORY.GetType(),
                                                 gm.__CURRENT_CATEGORY.ID,
                                                 gm.__CURRENT_USER.ID,
                                                 OperationNature.add,
                                                 TetrDocTypes.ObjectFamily,
                                                 GM._DB_,
                                                 ObjectDifferences);
                                gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Success });
                                // The same object that is the current category is added to the
                                // cache. __CATEGORIESTemp is then rebuilt from the cache, leaving
                                // out entries whose ID is -1.
                                gm.__CATEGORIES.Add(OF);
                                gm.__CATEGORIESTemp = gm.__CATEGORIES.Where(z => z.ID != -1).ToObservableCollection();
                                return true;

                            }
                        }
                        else
                        {
                            // A failed insert only shows a toast. This branch returns false at the
                            // end of the method.
                            if (mode == "1") { gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_CANNOT_SAVE", Color = TetrFramework.ColorEnum.error }); };
                        }

                    }
                    else
                    {
                        // Reached when another category already has this external code.
                        gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_CATEGORIA_IDN_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                    }
                }
                else
                {
                    // Reached when another category already has this name, ignoring case.
                    gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                }
            }


            else
            {
                // The edit path repeats both checks but excludes the category's own ID, so saving
                // without renaming passes. The code check here also ignores an empty code.
                if (gm.__CATEGORIES.FirstOrDefault(o => o.ObjectFamilyName.ToLower() == OF.ObjectFamilyName?.ToLower() && o.ID != OF.ID) == null)
                {
                    if (gm.__CATEGORIES.FirstOrDefault(o => o.IDext == OF.IDext && o.IDext != "-no cat id-" && o.IDext != "" && o.ID != OF.ID) == null)
                    {
                        // The external code is written with the name, as in the INSERT.
                        if (Actions.PopulateNonQuery($@"UPDATE [{GM._DB_}].[dbo].[ObjectFamilies] 
                                SET [ObjectFamilyName]=N'{OF.ObjectFamilyName.Replace("'", "''")}'
                                    ,[IDExt]=N'{OF.IDext.Replace("'", "''")}'
                                    ,HasTag={(OF.HasTag ? "1" : "0")}
                                    ,HasBarcode ={(OF.HasBarcode ? "1" : "0")}
                                    ,IsDeleted= {(OF.IsDeleted ? "1" : "0")} 
                                 ,IDCategory= {(OF.IDCategory > 0 ? OF.IDCategory.ToString() : "NULL")}
                                 ,Icon =  {((int)OF.Icon > 0 ? ((int)OF.Icon).ToString() : "NULL")} 
                                 ,Image= {((OF.ImageClass.ImageBin?.Length ?? 0) > 0 ? OF.ImageClass.ImageBin.ToVarbinary() : "NULL")} 
                                 ,Color= {(OF.Color != null ? "'" + OF.Color.ToString().Replace("'", "''") + @"'" : "NULL")} 


                                    WHERE ID={OF.ID}"))
                        {
                            // After the update, the category named by IDCategory, if it is in the
                            // cache, is flagged CanBeDeleted = false. If no cached category has
                            // that ID, nothing changes.
                            var parentCategory = gm.__CATEGORIES.FirstOrDefault(o => o.ID == gm.__CURRENT_CATEGORY.IDCategory);
                            if (parentCategory != null)
                            {
                                parentCategory.CanBeDeleted = false;
                            }
                            await TetrServerActions.SaveLog(
                                gm.__CURRENT_CATEGORY.GetType(),
                                                 gm.__CURRENT_CATEGORY.ID,
                                                 gm.__CURRENT_USER.ID,
                                                 OperationNature.update,
                                                 TetrDocTypes.ObjectFamily,
                                                 GM._DB_,
                                                 ObjectDifferences);
                            // Only the edit path reports success through status.
                            status?.Invoke(true);
                            gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_SAVED", Color = TetrFramework.ColorEnum.Success });
                            return true;

                        }
                        else
                        {
                            status?.Invoke(false);
                            gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_NOT_SAVED", Color = TetrFramework.ColorEnum.error });
                        }
                    }
                    else
                    {
                        status?.Invoke(false);
                        // Reached on an external-code clash, although the toast shows the same
                        // resource as the name clash below.
                        gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                    }
                }
                else
                {

                    status?.Invoke(false);
                    gm.OnToast(new TetrFramework.RFAlert() { MessageResource = "C_PRODUCT_NAME_ARDEN_KA", Color = TetrFramework.ColorEnum.error });
                }
            }
            // All non-saving paths of the insert and edit branches fall through to false.
            return false;
        }
    }
}
