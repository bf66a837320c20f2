/*
 * Covers two Fma parts: the object mapper that copies properties between a domain type and an
 * observable type, and the text provider that serves localised strings to view models. The mapper
 * copies only properties with the same name and a fitting type, so decimal Speed is not copied to
 * double Speed and stays 0. Texts come from embedded resources of this test assembly and are
 * reloaded per language through the resolved text provider builder.
 */
namespace Norvevex.Tests
{
    using System.Collections.Generic;
    using System.Reflection;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.Plugins.JsonLocalisation;
    using Fentavio.WelviTo.Fma.Mvx.Language;
    using Fentavio.WelviTo.Fma.Mvx.ObjectMapper;
    using Fentavio.WelviTo.Fma.Mvx.ViewModels;
    using Xunit;

    public class DomainWalker
    {
        public string Name { get; set; }

        public decimal Speed { get; set; }

        public int Day { get; set; }
    }

    public class ObservableWalker
    {
        public string Name { get; set; }

        public double Speed { get; set; }

        public int Day { get; set; }

        public string Title => "Walker " + Name;
    }

    public class GreetingViewModel : BaseViewModel
    {
    }

    public class FmaMapperAndTextTests
    {
        [Fact]
        public void TheMapperCopiesSameNamedPropertiesOfFittingTypesBothWays()
        {
            var mapper = new BaseObjectMapper<DomainWalker, ObservableWalker>();

            var observable = mapper.Map(new DomainWalker { Name = "Anna", Speed = 4.5m, Day = 2 });
            Assert.Equal(("Anna", 0d, 2), (observable.Name, observable.Speed, observable.Day));

            // Writes into the existing observable instead of creating a new one.
            mapper.UpdateDestination(new DomainWalker { Name = "Bert", Day = 3 }, observable);
            Assert.Equal(("Bert", 3), (observable.Name, observable.Day));

            var domain = new DomainWalker();
            mapper.UpdateSource(observable, domain);
            Assert.Equal(("Bert", 3), (domain.Name, domain.Day));
        }

        [Fact]
        public void ARegisteredMapperIsBuiltAnewAtEachResolve()
        {
            TestContainer.Reset();
            ObjectMapperRegistrar.RegisterBinding<IObjectMapper<DomainWalker, ObservableWalker>>(() => new BaseObjectMapper<DomainWalker, ObservableWalker>());

            // The factory runs on each resolve, so two resolves never give the same mapper.
            Assert.NotSame(Mvx.Resolve<IObjectMapper<DomainWalker, ObservableWalker>>(), Mvx.Resolve<IObjectMapper<DomainWalker, ObservableWalker>>());
        }

        [Fact]
        public void TextsComeFromTheResourcesOfTheNamedAssembliesAndFollowTheLanguage()
        {
            TestContainer.Reset();
            // Only this test assembly is searched. Lookups use NORVEVEX and the view model's type
            // name, as the missing-key result below shows.
            FmaTextProvider.InitializeAndCreateBuilder(new List<Assembly> { GetType().Assembly }, "AppResources/Text", "NORVEVEX", "Shared");
            var viewModel = new GreetingViewModel();
            Assert.Equal("Welkom", viewModel.TextSource.GetText("Title"));

            Mvx.Resolve<IMvxTextProviderBuilder>().LoadResources("en-US");
            Assert.Equal("Welcome", viewModel.TextSource.GetText("Title"));
            // After the switch to en-US, the key "Only" still returns its Dutch text, so keys
            // missing from a language fall back.
            Assert.Equal("Alleen standaard", viewModel.TextSource.GetText("Only"));
            // An unknown key returns namespace|type|key instead of throwing.
            Assert.Equal("NORVEVEX|GreetingViewModel|Missing", viewModel.TextSource.GetText("Missing"));

            Mvx.Resolve<IMvxTextProviderBuilder>().LoadResources("nl-NL");
            // SharedTextSource reads the shared texts, here after switching back to nl-NL.
            Assert.Equal("Sluiten", viewModel.SharedTextSource.GetText("Close"));
        }
    }
}
