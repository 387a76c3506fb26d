/*
 * Pins down the SDK rules the job tests depend on: how versions compare and print, how the version
 * is read from the schema row at login and why a login fails, what counts as no data for single
 * values, tables and readers, which optional procedure parameters are left out, how user lookups
 * count matches, and which extensions are valid. Tests that change sample rows put them back in a
 * finally block, so later tests still see the values they assert, such as the 14.0.1.1000 product
 * string.
 */
using System.Collections.Generic;
using System.Data;
using Calranex.UnityConnection.OdbcSdk;
using IBM.Data.Informix;
using Xunit;

namespace Calranex.UnityConnection.Tests
{
    /// <summary>The rules the SDK's jobs rest on.</summary>
    public class SdkRuleTests
    {
        [Fact]
        public void VersionComparisonFollowsFieldOrderAndEsRules()
        {
            // The version under test is 8.6(1.10), with no ES set yet.
            var version = new UnityVersionDetails { Major = 8, Minor = 6, Rev = 1, Build = 10, IsConnection = true };
            // Fields are compared in order and the first difference decides: minor 6 beats 5, so
            // the later fields are ignored.
            Assert.True(version.IsVersionAtLeast(8, 5, 3, 0));
            // All fields tie except build, where 10 is below 11, so the check fails.
            Assert.False(version.IsVersionAtLeast(8, 6, 1, 11));
            // Before EsInt is set, a required ES of 5 does not fail the check.
            Assert.True(version.IsVersionAtLeast(8, 6, 1, 10, 5));
            // With a sixth argument of false this IsConnection version fails even against
            // 8.0(0.0).
            Assert.False(version.IsVersionAtLeast(8, 0, 0, 0, 0, false));
            version.EsInt = 3;
            // With EsInt at 3, a required ES of 5 is no longer met.
            Assert.False(version.IsVersionAtLeast(8, 6, 1, 10, 5));
            // ToString prints EsInt as "ES" plus the number; once the Es text is set, that text is
            // printed instead.
            Assert.Equal("8.6(1.10) ES3", version.ToString());
            version.Es = "TT2";
            Assert.Equal("8.6(1.10) TT2", version.ToString());
        }

        /// <summary>
        /// The product value may end in "-ES" with a number, end in an ES text directly, or have no
        /// suffix at all.
        /// </summary>
        [Theory]
        [InlineData("9.1.2.3-ES4", "9.1(2.3) ES4")]
        [InlineData("9.1.2.5TT2", "9.1(2.5) TT2")]
        [InlineData("10.5.2.12", "10.5(2.12)")]
        public void VersionIsParsedFromTheSchemaRow(string product, string expected)
        {
            // The admin connection rewrites the current schema row; only a new login, made inside,
            // reads the changed value.
            using (var admin = StandIn.LoggedIn())
            {
                admin.ExecuteNonQuery("UPDATE tbl_SchemaInformation SET Product=? WHERE IsCurrent=1", product);
                try
                {
                    using (var server = StandIn.LoggedIn())
                    {
                        Assert.Equal(expected, server.UnityVersionString);
                    }
                }
                finally
                {
                    // Restores the product value the other tests expect, even if the assertion
                    // failed.
                    admin.ExecuteNonQuery("UPDATE tbl_SchemaInformation SET Product='14.0.1.1000' WHERE IsCurrent=1");
                }
            }
        }

        [Fact]
        public void LoginFailsOnUnreadableVersionWrongPasswordUnknownServerAndUnknownDatabase()
        {
            using (var admin = StandIn.LoggedIn())
            {
                // A product with only three fields cannot be parsed, so the login fails with this
                // exact text.
                admin.ExecuteNonQuery("UPDATE tbl_SchemaInformation SET Product='14.0.1' WHERE IsCurrent=1");
                try
                {
                    var result = new UnityConnectionServerOdbcSdk("SdkTests").LoginDatabaseBlocking(StandIn.Server, StandIn.Login, StandIn.Password);
                    Assert.False(result.Successful);
                    Assert.Equal("Version parsing failed", result.ErrorDetails);
                }
                finally
                {
                    admin.ExecuteNonQuery("UPDATE tbl_SchemaInformation SET Product='14.0.1.1000' WHERE IsCurrent=1");
                }

                // Switching to a database that does not exist fails and also sets
                // ServerConnectionStatus to LoginFailed, leaving this connection failed for the
                // rest of the block.
                Assert.False(admin.ChangeActiveDatabase("UnityMbxDb6"));
                Assert.Equal(ConnectionStatus.LoginFailed, admin.ServerConnectionStatus);
                Assert.False(admin.ChangeActiveDatabase("master"));
            }

            var wrongPassword = new UnityConnectionServerOdbcSdk("SdkTests").LoginDatabaseBlocking(StandIn.Server, StandIn.Login, "wrong");
            Assert.False(wrongPassword.Successful);
            // A wrong password fails with the database's error number in parentheses in the
            // details.
            Assert.Contains("(-951)", wrongPassword.ErrorDetails);
            var unknownServer = new UnityConnectionServerOdbcSdk("SdkTests").LoginDatabaseBlocking("no-such-server.invalid", StandIn.Login, StandIn.Password);
            Assert.False(unknownServer.Successful);
            // An unresolvable host fails at name lookup, before any database login is tried.
            Assert.StartsWith("Unable to resolve address via DNS: no-such-server.invalid", unknownServer.ErrorDetails);
        }

        [Fact]
        public void NoDataRulesForSingleValuesAndTables()
        {
            using (var server = StandIn.LoggedIn())
            {
                var errors = new List<string>();
                server.ErrorEvents += (s, e) => errors.Add(e.Line);
                // With true, a query that finds no row returns "" instead of the given default and
                // raises no error.
                Assert.Equal("", server.GetSingleValueFromQuery("SELECT DisplayName FROM vw_Subscriber WHERE Alias=?", true, "NOTFOUND", "nobody"));
                Assert.Empty(errors);
                // With false the same miss returns the default "NOTFOUND" and raises exactly one
                // error event.
                Assert.Equal("NOTFOUND", server.GetSingleValueFromQuery("SELECT DisplayName FROM vw_Subscriber WHERE Alias=?", false, "NOTFOUND", "nobody"));
                Assert.Single(errors);

                DataTable table;
                // For tables the flag works the other way: false accepts an empty result, true
                // turns it into a failure.
                Assert.True(server.FillDataTableBlocking("SELECT * FROM vw_Subscriber WHERE Alias=?", out table, false, "nobody").Successful);
                Assert.Empty(table.Rows);
                Assert.False(server.FillDataTableBlocking("SELECT * FROM vw_Subscriber WHERE Alias=?", out table, true, "nobody").Successful);
                // Even a failed fill returns a non-null table, so callers can read it without a
                // null check.
                Assert.NotNull(table);
                Assert.False(server.FillDataTableBlocking("SELECT * FROM no_such_view", out table).Successful);
                Assert.NotNull(table);

                IfxDataReader reader;
                // A reader with the true flag fails when the query returns no row; the count that
                // follows confirms the connection still works afterwards.
                Assert.False(server.FillDataReaderInformix("SELECT Alias FROM vw_Alias WHERE Alias=?", out reader, true, "nobody").Successful);
                Assert.True(server.GetCount("SELECT COUNT(*) FROM vw_Alias") > 0);
            }
        }

        [Fact]
        public void AddOnlyIfRulesLeaveOutEmptyZeroAndLowValues()
        {
            using (var server = StandIn.LoggedIn())
            {
                // A parameter added before any StartNewCommand is refused.
                Assert.False(server.AddCommandParam("pAlias", DbParamType.ShortString, "x"));
                var aliasId = server.GetSingleValueFromQuery("SELECT ObjectId FROM vw_Alias WHERE Alias='alee'");
                try
                {
                    Assert.True(server.StartNewCommand("csp_AliasModify", false));
                    Assert.True(server.AddCommandParam("pObjectId", DbParamType.Guid, aliasId));
                    // With the add-only-if flag, "000", 0 and 0L are left out of the call. The
                    // procedure succeeds even with the unknown parameter names, and the alias
                    // stays alee, which shows none of these was sent.
                    Assert.True(server.AddCommandParam("pAlias", DbParamType.ShortString, "000", true));
                    Assert.True(server.AddCommandParam("pUnknownInt", DbParamType.Int, 0, true));
                    Assert.True(server.AddCommandParam("pUnknownLong", DbParamType.Long, 0L, true));
                    // The last argument is a threshold: 5 is below 10, so the parameter is
                    // dropped.
                    Assert.True(server.AddCommandParam("pUnknownThreshold", DbParamType.Long, 5L, 10));
                    // A non-empty string with the flag is sent, which the SmtpAddress check below
                    // confirms.
                    Assert.True(server.AddCommandParam("pSmtpAddress", DbParamType.String, "alice.lee@standin.local", true));
                    Assert.True(server.ExecuteProc().Successful);
                    Assert.Equal("alee", server.GetAliasOfObject(StandIn.AliceLee));
                    Assert.Equal("alice.lee@standin.local", server.GetSingleValueFromQuery("SELECT SmtpAddress FROM vw_Alias WHERE ObjectId=?", false, "", aliasId));

                    server.StartNewCommand("csp_AliasModify", false);
                    server.AddCommandParam("pObjectId", DbParamType.Guid, aliasId);
                    // A value equal to its threshold is sent, so the unknown parameter reaches the
                    // procedure and the call fails.
                    server.AddCommandParam("pUnknownThreshold", DbParamType.Long, 10L, 10);
                    Assert.False(server.ExecuteProc().Successful);
                }
                finally
                {
                    // Restores the address the test changed, even if an assertion failed.
                    server.ExecuteNonQuery("UPDATE tbl_Alias SET SmtpAddress='alee@standin.local' WHERE ObjectId=?", aliasId);
                }
            }
        }

        [Fact]
        public void UserMatchCountsAndLocalRestriction()
        {
            using (var server = StandIn.LoggedIn())
            {
                // Gives the RitaGreen row extension 1003, which the BobBrown row already has, so
                // one extension now matches two users.
                server.ExecuteNonQuery("UPDATE tbl_DtmfAccessId SET DtmfAccessId='1003' WHERE Parent_GlobalUserObjectId=?", StandIn.RitaGreen);
                try
                {
                    int count;
                    string objectId, description;
                    // Without the local limit both users match; the lookup fails, and the count of
                    // 2 and the description explain why.
                    Assert.False(server.FindUserByAliasOrExtension("", "1003", false, out count, out objectId, out description));
                    Assert.Equal(2, count);
                    Assert.Equal("Multiple users match alias and extension", description);
                    // With the local limit only BobBrown remains, so the lookup succeeds with that
                    // id.
                    Assert.True(server.FindUserByAliasOrExtension("", "1003", true, out count, out objectId, out description));
                    Assert.Equal(StandIn.BobBrown, objectId);
                    // The alias and the extension belong to different users, which counts as no
                    // match at all: the count is 0.
                    Assert.False(server.FindUserByAliasOrExtension("bbrown", "1001", false, out count, out objectId, out description));
                    Assert.Equal(0, count);
                }
                finally
                {
                    // Puts the RitaGreen row's extension back to the value the other tests expect.
                    server.ExecuteNonQuery("UPDATE tbl_DtmfAccessId SET DtmfAccessId='3001' WHERE Parent_GlobalUserObjectId=?", StandIn.RitaGreen);
                }
            }
        }

        [Theory]
        [InlineData("", 0, true)]
        [InlineData("", 1, false)]
        [InlineData("  1234 ", 4, true)]
        [InlineData("123", 4, false)]
        [InlineData("12a", 0, false)]
        [InlineData("-5", 0, false)]
        [InlineData("12345678901234567890", 0, false)]
        public void ExtensionValidity(string extension, int minimumDigits, bool valid)
        {
            // Leading and trailing spaces are trimmed. An empty value passes only when no minimum
            // is set, and letters, a minus sign or a 20-digit number fail even with no minimum.
            Assert.Equal(valid, UnityConnectionServerOdbcSdk.IsValidExtension(extension, minimumDigits));
        }
    }
}
