/*
 * Checks that every text key the chosen app asks for has a text in the given culture. It loads the
 * app's text resources into a fresh container, then collects (type, key) pairs from three sources:
 * string literals passed to GetText in the app's source files, Cms literals in the sync service,
 * and keys built from enum values. Each distinct pair is then looked up through the text provider.
 */
namespace Norvevex.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using Cirrious.CrossCore;
    using Cirrious.MvvmCross.Localization;
    using Fentavio.WelviTo.Fma.Mvx.Language;
    using Fentavio.WelviTo.Norvevex.Shared.Core.Domain.Enums;
    using Xunit;

    public class TextsTests
    {
        // The keys that exceptions carry (NorvevexException, hub errors), resolved by the view models that show them.
        private static readonly string[] ErrorKeys = { "NoConnectionMessage", "FriendNotFound", "GeneralError", "InformationIncorrect", "AlreadyResigned", "ToManyFriends", "NoLongerValid", "NoLongerValidOverride" };

        [Theory]
        [InlineData("Participant", "en-US")]
        [InlineData("Follower", "nl-NL")]
        public void EveryKeyTheCodeAsksForHasAText(string app, string culture)
        {
            var participant = app == "Participant";
            var core = participant ? typeof(Fentavio.WelviTo.Norvevex.Participant.Core.App).Assembly : typeof(Fentavio.WelviTo.Norvevex.Follower.Core.App).Assembly;
            // Reset starts a fresh IoC container first, so registrations from another test case or
            // culture don't carry over into the lookup at the end.
            TestContainer.Reset();
            FmaTextProvider.InitializeAndCreateBuilder(new List<Assembly> { core, typeof(ENorvevexDay).Assembly }, "AppResources/Text", "NORVEVEX", "Shared")
                .LoadResources(culture);

            var asked = new List<(string Type, string Key)>();
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the build output until a folder holding Norvevex.sln is found. If none
            // is found, Parent becomes null and the next check throws a NullReferenceException.
            while (!File.Exists(Path.Combine(root.FullName, "Norvevex.sln")))
            {
                root = root.Parent;
            }

            // Literal keys in the core, shared and Android parts of this app.
            foreach (var part in participant ? new[] { "Fentavio.WelviTo.Norvevex.Participant.Core", "Fentavio.WelviTo.Norvevex.Participant.Droid", "Fentavio.WelviTo.Norvevex.Shared.Core" } : new[] { "Fentavio.WelviTo.Norvevex.Follower.Core", "Fentavio.WelviTo.Norvevex.Follower.Droid", "Fentavio.WelviTo.Norvevex.Shared.Core" })
            {
                // Single requires exactly one folder with this project name directly under the
                // solution root.
                foreach (var file in root.GetDirectories(part).Single().GetFiles("*.cs", SearchOption.AllDirectories))
                {
                    var code = File.ReadAllText(file.FullName);
                    // TextSource belongs to the file's view model: the one it declares, else the first it names.
                    var owner = Regex.Match(code, @"class (\w+ViewModel)\b").Groups[1].Value;
                    // Fallback when the file declares no view model. A file that only names
                    // DashboardOverviewViewModel sends its keys there. When neither match
                    // succeeds, owner stays empty and those keys are reported missing.
                    owner = owner != string.Empty ? owner : Regex.Match(code, @"\b([A-Z]\w*ViewModel)\b").Groups[1].Value;
                    // For example, SharedTextSource.GetText("Close") gives ("Shared", "Close"),
                    // while TextSource.GetText("Title") inside class LoginViewModel gives
                    // ("LoginViewModel", "Title").
                    asked.AddRange(Regex.Matches(code, @"(\w+)\.GetText\(""(\w+)""\)").Select(m => (m.Groups[1].Value == "SharedTextSource" ? "Shared" : owner, m.Groups[2].Value)));
                    // A file that passes an exception's key to GetText can show any error, so it
                    // must have all of ErrorKeys.
                    if (Regex.IsMatch(code, @"GetText\(\w+\.(LocalizedErrorString|Message)\)"))
                    {
                        asked.AddRange(ErrorKeys.Select(k => (owner, k)));
                    }
                }
            }

            // Every quoted literal starting with Cms in the sync service is expected under the
            // SyncProgress type.
            asked.AddRange(Regex.Matches(File.ReadAllText(Path.Combine(root.GetDirectories("Fentavio.WelviTo.Fma.Mvx").Single().FullName, "src/Cms/SyncService.cs")), @"""(Cms\w+)""").Select(m => ("SyncProgress", m.Groups[1].Value)));

            // Keys built at run time: {0} is the enum name ("G"), {1} its number ("D").
            void Built<T>(string type, string format) where T : Enum =>
                asked.AddRange(Enum.GetValues(typeof(T)).Cast<T>().Select(v => (type, string.Format(format, v.ToString("G"), v.ToString("D")))));
            // For example, with "Day{1}String", an enum member numbered 2 yields the key
            // Day2String.
            Built<EParticipantStatus>("Shared", "{0}String");
            Built<EParticipantStatus>("Shared", "{0}StringFriend");
            Built<ENorvevexDay>("WeatherOverviewViewModel", "{0}Label");
            Built<ELocalizedLanguageCode>("ConfigurationViewModel", "{0}");
            Built<ENorvevexDay>("DashboardOverviewViewModel", "Day{1}String");
            if (participant)
            {
                Built<ENorvevexDay>("HistoryOverviewViewModel", "Day{1}String");
                Built<ENorvevexDay>("LbmOverviewViewModel", "{0}");
            }
            else
            {
                Built<EParticipantStatus>("DashboardOverviewViewModel", "{0}String");
                Built<ENorvevexDay>("SendLbmViewModel", "{0}");
            }

            var texts = Mvx.Resolve<IMvxTextProvider>();
            // A lookup result beginning with "NORVEVEX|" counts as a missing text.
            var missing = asked.Distinct().Where(a => a.Type == string.Empty || texts.GetText("NORVEVEX", a.Type, a.Key).StartsWith("NORVEVEX|")).ToList();
            Assert.Empty(missing);
            // This keeps the test from passing when the scan finds almost no keys.
            Assert.True(asked.Distinct().Count() > 100);
        }
    }
}
