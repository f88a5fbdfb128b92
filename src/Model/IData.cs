/*
 * Contract for module data: set a version, convert to and from a data string (the update reports
 * success as bool), serialize, and raise change notifications.
 */
namespace CymeLio.Model
{
    public interface IData
    {
        void setVersion(string version);
        string CreateDataString();
        bool UpdateFromDataString(string s);
        string Serialize();
        void RaiseChangesFromDispatcherThread();
    }
}
