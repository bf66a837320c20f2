/*
 * Adds nothing to IBaseService for Poi; it exists as a distinct resolvable type.
 */
using Fentavio.WelviTo.Norvevex.Shared.Core.Domain;
using Fentavio.WelviTo.Fma.Mvx.Services.Interfaces;

namespace Fentavio.WelviTo.Norvevex.Shared.Core.Services.Interfaces
{
	public interface IPoiService : IBaseService<Poi>
	{
	}
}
