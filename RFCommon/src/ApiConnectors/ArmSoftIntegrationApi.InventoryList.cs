using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using TetrFramework;

namespace RFCommon.ApiConnectors
{
    public partial class ArmSoftIntegrationApi
    {
        /// <summary>
        /// GetInventoryListCommand: signs in, fetches the fixed-asset register, shows its rows in
        /// InventoryList, then lets the ArmSoft integration map them to raw rows and push them into
        /// the database. A failed login has already been reported, so it just stops.
        /// </summary>
        private async void OnGetInventoryList(object obj)
        {
            try
            {
                var token = await GetArmSoftIntegrationLoginToken();
                if (token == null)
                    return;

                var json = await GetArmSoftIntegrationInventoryListAsString(token);
                if (json == null)
                {
                    GM.gm.OnToast(new RFAlert() { Message = "ERRDES2: Cannot retrieve data from the response, as the response is empty", Color = ColorEnum.Red });
                    return;
                }

                var rows = JsonConvert.DeserializeObject<InventoryListResponse>(json)?.rows;
                InventoryList = new ObservableCollection<InventoryListResponse.InventoryListRowResponse>(rows ?? new InventoryListResponse.InventoryListRowResponse[0]);

                var integration = GM.gm.__GMIntegrations.ArmSoftIntegration;
                integration.ResponseAsText = json;
                var rawRows = await integration.GetRawInventoryTableAndMap(json);
                if (rawRows != null && rawRows.Count > 0)
                    await integration.ProcessRawData();
            }
            catch (Exception e)
            {
                GM.gm.OnToast(new RFAlert() { Message = @"HTTPERR4: " + e.Message, Color = ColorEnum.Red });
            }
        }
    }
}
