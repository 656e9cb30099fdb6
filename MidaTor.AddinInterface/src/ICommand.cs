/*
 * Contract for an object whose work is started by a parameterless Run.
 */
namespace MidaTor.AddinInterface
{
    public interface ICommand
    {
        void Run();
    }
}
