/*
 * Holds the connection settings and the object ids of the sample database rows that the tests
 * share, and LoggedIn, which logs in with those settings. Test parallelization is turned off for
 * the whole assembly, so tests that change and restore shared rows never run at the same time.
 */
using System;
using Calranex.UnityConnection.OdbcSdk;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calranex.UnityConnection.Tests
{
    /// <summary>Ids of the stand-in database's sample rows (stubs/standin-db/schema.sql).</summary>
    internal static class StandIn
    {
        public const string Server = "localhost";
        public const string Login = "uclogin";
        public const string Password = "ucpassword";
        public const string LocalPartition = "50000000-0000-0000-0000-000000000001";
        public const string JohnSmith = "40000000-0000-0000-0000-000000000001";
        public const string MaryJones = "40000000-0000-0000-0000-000000000002";
        public const string BobBrown = "40000000-0000-0000-0000-000000000003";
        public const string AliceLee = "40000000-0000-0000-0000-000000000004";
        public const string RitaGreen = "40000000-0000-0000-0000-000000000006";

        /// <summary>
        /// Each call opens a new connection owned by the caller, who must dispose it; a failed
        /// login fails the calling test with the result's text.
        /// </summary>
        public static UnityConnectionServerOdbcSdk LoggedIn()
        {
            var server = new UnityConnectionServerOdbcSdk("SdkTests");
            var result = server.LoginDatabaseBlocking(Server, Login, Password);
            Assert.True(result.Successful, result.ToString());
            return server;
        }
    }
}
