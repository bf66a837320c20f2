/*
 * Carries no data; MainView rebuilds its drawer headings on receiving it.
 */
namespace Fentavio.WelviTo.Norvevex.Shared.Core.Domain
{
    public class ConfigurationViewCloseRequest
    {
    }
}
