/*
 * Contract for a module controller: loading from a path, saving to a returned string, and
 * selection notifications.
 */
namespace CymeLio.Model
{
    public interface IController
    {
        void OpenFile(string s);
        string SaveFile();
        void Selected();
        void Deselected();
    }
}
