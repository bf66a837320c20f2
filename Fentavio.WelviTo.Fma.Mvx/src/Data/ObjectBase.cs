/*
 * Abstract base that gives each stored data object an integer Id.
 */
namespace Fentavio.WelviTo.Fma.Mvx.Data
{
    public abstract class ObjectBase
    {
        protected ObjectBase()
        {

        }

        public int Id { get; set; }
    }
}
