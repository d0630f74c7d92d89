/*
 * A single-method contract, Destroy, for objects that can be torn down.
 */
namespace Norbevex.Foundation.Base
{
    public interface Destroyable
    {
        void Destroy();
    }
}
