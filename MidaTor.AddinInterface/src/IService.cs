/*
 * Contract for an object prepared through a single parameterless Init call.
 */
namespace MidaTor.AddinInterface
{
    public interface IService
    {
        void Init();
    }
}
