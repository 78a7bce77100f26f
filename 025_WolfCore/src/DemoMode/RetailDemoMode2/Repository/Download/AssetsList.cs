using System.Collections.Generic;

namespace Wolf.Core.DemoMode.RetailDemoMode2.Repository.Download
{
    /// <summary>
    /// The demo assets of one manufacturer and console type, as the asset list gives them.
    /// </summary>
    public class AssetsList
    {
    }

    /// <summary>
    /// The downloaded asset list: the assets of every manufacturer and console type.
    /// </summary>
    public class AllAssetsList : List<AssetsList>
    {
    }
}
