/*
 * Defines a command contract: callers execute it through one parameterless Run call.
 */
namespace MidaTor.AddinInterface
{
    public interface ICommand
    {
        void Run();
    }
}
