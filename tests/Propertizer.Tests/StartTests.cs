using System;
using System.IO;
using System.Linq;
using System.Reflection;
using calnera.license;
using Propertizer.Applications.Controllers;
using Propertizer.Applications.ViewModels;
using Propertizer.Domain;
using Xunit;

namespace Propertizer.Tests
{
    /// <summary>
    /// The parts of the program's start and commands that run without WPF: the licence gate as PropertizerApp
    /// decides it and the Meldetor worksheet's buttons. The windows themselves need WPF, which Mono lacks.
    /// </summary>
    public class StartTests : IDisposable, IClassFixture<StartTests.ConfigFolder>
    {
        /// <summary>Removes the tests' own folder once all of them have run.</summary>
        public class ConfigFolder : IDisposable
        {
            public void Dispose()
            {
                if (Directory.Exists(ConfigHome)) Directory.Delete(ConfigHome, true);
            }
        }

        /// <summary>
        /// The licence files and user settings of these tests go to a folder of their own (Mono takes the
        /// application data folders from XDG_CONFIG_HOME and XDG_DATA_HOME), so neither the user's nor another test
        /// run's are touched.
        /// </summary>
        static readonly string ConfigHome = Path.Combine(Path.GetTempPath(), "propertizer-tests-" + Guid.NewGuid().ToString("N"));
        readonly string mSavedConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        readonly string mSavedDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        readonly string LicenceDir;
        readonly string UseDateFile;

        public StartTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", ConfigHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", ConfigHome);
            LicenceDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Calnera", "license");
            UseDateFile = Path.Combine(LicenceDir, "Propertizer.firstuse");
            RestartApp();
        }

        /// <summary>Drops PropertizerApp.Global, so the next use starts it afresh, as a new run of the program does.</summary>
        static void RestartApp()
        {
            typeof(PropertizerApp).GetField("global", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public void Dispose()
        {
            RestartApp();
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", mSavedConfigHome);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", mSavedDataHome);
        }

        [Fact]
        public void EvaluationLetsTheProgramStartUntilItRunsOut()
        {
            File.Delete(UseDateFile);
            PropertizerApp app = PropertizerApp.Global;

            Assert.StartsWith(ConfigHome, UseDateFile);
            Assert.Equal(CalneraSuiteApps.Propertizer, app.LicenseManager.App);
            Assert.True(File.Exists(UseDateFile));                // the first start begins the evaluation
            Assert.False(app.Licensed);
            Assert.True(app.Evaluating);
            Assert.False(app.Expired);
            Assert.Equal(app.LicenseManager.EvalPeriod, app.DaysTilEvalExpiration);
            Assert.True(app.checkLicense());

            File.WriteAllText(UseDateFile, DateTime.Today.AddDays(-app.LicenseManager.EvalPeriod).ToString("yyyy-MM-dd"));
            RestartApp();
            app = PropertizerApp.Global;

            Assert.True(app.Expired);                             // LicenseViewModel's Agree is disabled from now on
            Assert.False(app.Evaluating);
            Assert.False(app.checkLicense());
            Assert.Equal("You have 0 days to evaluate.", app.DaysLeftToRegisterMessage);
        }

        [Fact]
        public void AnyKeyIsRefusedAndSavesNothing()
        {
            PropertizerApp app = PropertizerApp.Global;
            var before = Directory.GetFiles(LicenceDir).Select(f => f + File.ReadAllText(f)).ToList();
            var data = new LicenseData { Name = "Ann Lee", Agency = "Lee Law", CaseNumber = "FL-1234" };

            Assert.False(app.ValidateAndSetLicense("ABCD-EFGH-JKLM-2013", data));

            Assert.False(app.Licensed);
            Assert.True(string.IsNullOrWhiteSpace(app.LicensedAttorney.FullName));
            Assert.Equal(before, Directory.GetFiles(LicenceDir).Select(f => f + File.ReadAllText(f)).ToList());
        }

        [Fact]
        public void MeldetorAttachMakesTheWorksheetTheItemsValueAndDetachUndoesIt()
        {
            var item = new PropertyItem(false) { FMV = 400000m, Debt = 150000m };
            item.MeldetorProperty = new Meldetor
            {
                initialFMV = 300000, initialLoan = 200000,
                marriageFMV = 350000, marriageLoan = 190000,
                separationFMV = 500000, separationLoan = 150000
            };
            var worksheet = new MeldetorViewModel(item);
            int closed = 0;
            worksheet.CloseWindow = () => closed++;

            worksheet.ButtonClick.Execute("Attach");

            Assert.True(item.IsMeldetorItem);
            Assert.Equal(item.MeldetorProperty.MaritalEquity, item.FMV);
            Assert.Equal(0m, item.Debt);
            Assert.Equal(1, closed);

            worksheet.ButtonClick.Execute("Detach");

            Assert.False(item.IsMeldetorItem);
            Assert.Equal(400000m, item.FMV);
            Assert.Equal(150000m, item.Debt);
            Assert.Equal(2, closed);
        }
    }
}
