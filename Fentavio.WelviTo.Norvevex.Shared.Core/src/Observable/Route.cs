/*
 * A bindable observable type for Business.Route that adds no members of its own.
 */
using Fentavio.WelviTo.Fma.Mvx.Observable;
using Fentavio.WelviTo.Norvevex.Shared.Core.Business;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Observable
{
    public class Route : ObservableBase<Business.Route>
    {
    }
}
