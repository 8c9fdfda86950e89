// Stand-in for the IAppServer interface of Borland's MIDAS type library: the members KNmComob implements.
namespace Midas
{
    /// <summary>
    /// This stub declares no Guid or COM import attributes, so it is a plain .NET interface, unlike
    /// the interop interface imported from the MIDAS type library.
    /// </summary>
    public interface IAppServer
    {
        System.Object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);

        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData);

        object AS_DataRequest(string ProviderName, object Data);

        System.Object AS_GetProviderNames();

        System.Object AS_GetParams(string ProviderName, ref object OwnerData);

        System.Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);

        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
    }
}
