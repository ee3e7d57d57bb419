/*
 * Checks the framework services that sit on data files. These are Config's per-user settings
 * (saving, reading back and clearing), the Language text table with its fallbacks and clamped
 * language index, AutoFill's field names per login category, and FileLog's appended entries. The
 * settings test snapshots both config files before changing anything and writes them back in
 * finally. The language test always resets the index afterwards, and the AutoFill test only reads
 * the original store file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using VelmeTro.DAO.ADONET;
using VelmeTro.Framework;
using VelmeTro.Framework.Exception;
using VelmeTro.Framework.Log;
using Xunit;

namespace VelmeTro.Tests
{
    /// <summary>
    /// The framework parts that live on the data files: per-user settings (under the temp
    /// XDG_CONFIG_HOME that StoreFixture sets), the texts, the auto-fill map and the log.
    /// </summary>
    public class FrameworkConfigTests
    {
        [Fact]
        public void SettingsAreSavedAndReadBackByTheNextConfig()
        {
            // The raw file text is kept, not parsed, so the finally block can write back exactly
            // what was there.
            string file = Config.Default.DbFolder + "\\Config\\Config.cfg";
            string faceFile = Config.Default.DbFolder + "\\Config\\ConfigFace.cfg";
            string saved = File.ReadAllText(file);
            string savedFace = File.ReadAllText(faceFile);
            try
            {
                // Each setter persists its value; the checks then read them back through a second
                // Config.Default reference.
                Config config = Config.Default;
                config.SetLicense("LICENCE-TEXT");
                config.SetLoginInfo("user01", "s3cret");
                config.SetCertificate("CERTIFICATE-TEXT");
                config.SetSynchronization("token-A1", "secret-B2");
                config.SetInterval(300);
                config.SetThreshold(0.5f);
                config.SetEnforceFREnabled(1);

                Config next = Config.Default;
                Assert.Equal("LICENCE-TEXT", next.GetLicense());
                Assert.Equal("user01", next.GetUserLogin());
                Assert.Equal("s3cret", next.GetPasswordLogin());
                Assert.Equal("CERTIFICATE-TEXT", next.GetCertificate());
                Assert.Equal("token-A1", next.GetAccessToken());
                Assert.Equal("secret-B2", next.GetAccessTokenSecret());
                Assert.Equal(300, next.Interval);
                Assert.Equal(0.5f, next.Threshold);
                Assert.Equal(1, next.EnforceFREnabled);
                // The password and the tokens are stored protected, never as they are.
                string text = File.ReadAllText(file);
                // Only the absence of the plain strings is checked; the getters above prove the
                // stored form still reads back to the originals.
                Assert.DoesNotContain("s3cret", text);
                Assert.DoesNotContain("token-A1", text);
                Assert.DoesNotContain("secret-B2", text);

                // Each call clears one group: the login pair, the certificate, the access token
                // pair, and the licence (set to null).
                next.ResetLoginInfo();
                next.ResetCertificate();
                next.ResetSynchronization();
                next.SetLicense(null);
                Config cleared = Config.Default;
                // Cleared values read back in different ways: most give string.Empty, the login
                // password gives null, and CidWebServicesUrl equals
                // AccountService.Server.DefaultUrl.
                Assert.Equal(string.Empty, cleared.GetLicense());
                Assert.Equal(string.Empty, cleared.GetUserLogin());
                Assert.Null(cleared.GetPasswordLogin());
                Assert.Equal(string.Empty, cleared.GetCertificate());
                Assert.Equal(string.Empty, cleared.GetAccessToken());
                Assert.Equal(AccountService.Server.DefaultUrl, cleared.CidWebServicesUrl);
            }
            finally
            {
                File.WriteAllText(file, saved);
                File.WriteAllText(faceFile, savedFace);
            }
        }

        [Fact]
        public void TextsResolveUnknownKeysFallBackAndTheLanguageIsClampedAndSaved()
        {
            Language language = Language.Default;
            // A known key returns its English text, an unknown key comes back unchanged, and null
            // gives an empty string.
            Assert.Equal("The password is not correct.", language.LoadText(ExceptionManager.LoginFailMsg));
            Assert.Equal("NO_SUCH_KEY", language.LoadText("NO_SUCH_KEY"));
            Assert.Equal(string.Empty, language.LoadText(null));

            // Every key property, every message key of ExceptionManager and the keys thrown as
            // messages elsewhere have an English text.
            var keys = typeof(Language).GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(string) && p.Name != "HelpFile")
                .Select(p => (string)p.GetValue(p.GetGetMethod().IsStatic ? null : language))
                .Concat(typeof(ExceptionManager).GetFields().Select(f => (string)f.GetValue(null)))
                .Concat(new[]
                {
                    "INFO_IS_REQUIRED", "INFO_IS_URL", "INFO_IS_EMAIL", "INFO_IS_NUMBER", "INFO_IS_PHONE_NUMBER",
                    "ERROR_CONFIG_LOAD_FAIL", "ERROR_LANGUAGE_LOAD_FAIL", "ERROR_AUTO_FILL_LOAD_FAIL", "DATABASE_ERROR",
                    "BRATADOR_GET_SALT_FAIL", "BRATADOR_LOGON_FAIL", "BRATADOR_INPUT_PARAM_IS_NULL_OR_EMPTY",
                    "BRATADOR_CREATE_ACCOUNT_FAIL", "BRATADOR_DOWNLOAD_CERTIFICATE_FAIL", "GET_PROFILE_FAIL",
                    "SUBMIT_LICENSE_REQUEST_FAIL"
                }).ToList();
            // The count floor keeps the reflection query from passing by matching almost nothing.
            // Every collected key must then resolve to a text other than itself, because LoadText
            // echoes unknown keys.
            Assert.True(keys.Count > 190);
            Assert.Empty(keys.Where(k => language.LoadText(k) == k));

            try
            {
                // Out-of-range values are clamped: 9 becomes the French index, which Language.cfg
                // stores as "4", and -2 becomes the English index.
                language.CurrentLanguage = 9;
                Assert.Equal(language.French, language.CurrentLanguage);
                XmlDocument file = new XmlDocument();
                file.Load(Config.Default.AppFolder + "\\Language.cfg");
                Assert.Equal("4", file.GetElementById("CURRENT_LANGUAGE").InnerText);
                // Only English texts ship: other languages show the key.
                Assert.Equal(ExceptionManager.LoginFailMsg, language.LoadText(ExceptionManager.LoginFailMsg));
                language.CurrentLanguage = -2;
                Assert.Equal(language.English, language.CurrentLanguage);
            }
            finally
            {
                // Always leaves index 0 set afterwards, whatever the language was before the test.
                language.CurrentLanguage = 0;
            }
        }

        [Fact]
        public void AutoFillNamesTheTemplateFieldsOfEachLoginCategory()
        {
            string username, password;
            // MapingFields returns the two field names through out parameters; an unknown category
            // such as CAT_9 yields two empty strings instead of throwing.
            AutoFill.Default.MapingFields("CAT_1", out username, out password);
            Assert.Equal(new[] { "Username", "Password" }, new[] { username, password });
            AutoFill.Default.MapingFields("CAT_2", out username, out password);
            Assert.Equal(new[] { "Email", "Password" }, new[] { username, password });
            AutoFill.Default.MapingFields("CAT_9", out username, out password);
            Assert.Equal(new[] { "", "" }, new[] { username, password });

            // The names are the titles of those categories' template fields in the shipped store.
            object found = StoreFixture.Sql("select count(*) from classes_template_fields t join categories c"
                + " on c.default_class_id = t.class_id where (c.id = 'CAT_1' and t.title in ('Username', 'Password'))"
                + " or (c.id = 'CAT_2' and t.title in ('Email', 'Password'))", Config.EmptyPassword,
                "Data Source=" + DbAccess.Default.DbFileOrg + ";Pooling=false;");
            // The join yields one row for each of the four expected category and title pairs. A
            // count of 4 therefore means every name AutoFill returns exists as a template field
            // title in the shipped file at DbFileOrg, read with pooling off.
            Assert.Equal(4L, Convert.ToInt64(found));
        }

        [Fact]
        public void FileLogAppendsEntriesToTheLogInTheDataFolder()
        {
            // A fresh GUID marks this run's entries so older log content cannot match.
            string marker = Guid.NewGuid().ToString("N");
            FileLog.Write(new InvalidOperationException("boom " + marker));
            FileLog.Write("note " + marker);

            string text = File.ReadAllText(Config.Default.DbFolder + "\\velmetro.log");
            // The exception entry carries a "Message: " prefix before its text, and the plain note
            // must come after it in the file.
            int first = text.IndexOf("Message: boom " + marker, StringComparison.Ordinal);
            Assert.True(first >= 0);
            Assert.True(text.IndexOf("note " + marker, StringComparison.Ordinal) > first);
            // Each entry ends with one separator line.
            Assert.Equal(2, Regex.Matches(text.Substring(first), "^-{20,}\r?$", RegexOptions.Multiline).Count);
        }
    }
}
