/*
 * Exercises the API client against the shared stub server from the DocShare collection fixture,
 * making each asynchronous client call blocking through DocShareServer.Call. Most tests create a
 * fresh account with AddAccount and sign in through SignIn, so they do not depend on each other's
 * data. The first tests use a login the stub is expected to accept already. Tests that change
 * shared state, such as the API URL variable or the server's minimum version, restore it in
 * finally blocks because the server and the process environment outlive each test.
 */
using System;
using System.Linq;
using System.Net;
using NortaVex;
using NortaVex.ApiObjects;
using Xunit;
using static Alnovio.Tests.DocShareServer;

namespace Alnovio.Tests
{
    [Collection("DocShare")]
    public class NortaVexClientTests
    {
        private readonly DocShareServer _server;

        public NortaVexClientTests(DocShareServer server)
        {
            _server = server;
        }

        private NortaVexClient SignIn(string email, string password)
        {
            // Fails the calling test unless the login returns status 10000, then builds a client
            // from the returned access token.
            var login = Call<LoginResponse>(done => NortaVexClient.Login(email, password, done));
            Assert.Equal(10000, login.Status.StatusCode);
            return new NortaVexClient(login.AccessToken);
        }

        [Fact]
        public void SignInThenUserInfo()
        {
            // The address has surrounding spaces and capitals; the test expects the response to
            // carry it trimmed and lowercased.
            var login = Call<LoginResponse>(done => NortaVexClient.Login(" User@Example.com ", "Passw0rd!", done));
            Assert.Equal(10000, login.Status.StatusCode);
            Assert.Equal("user@example.com", login.User.Email);

            var info = Call<UserInfoResponse>(done => new NortaVexClient(login.AccessToken).GetUserInfo(done));
            Assert.Equal(10120, info.Status.StatusCode);
            Assert.Equal("Ann", info.User.FirstName);
            Assert.Equal(login.AccessToken, info.AccessToken);
        }

        [Fact]
        public void SignInFailures()
        {
            Assert.Equal(10001, Call<LoginResponse>(done => NortaVexClient.Login("user@example.com", "wrong", done)).Status.StatusCode);
            // A wrong password and empty credentials are expected to give two different status
            // codes.
            Assert.Equal(10002, Call<LoginResponse>(done => NortaVexClient.Login("", "", done)).Status.StatusCode);
        }

        [Fact]
        public void UnknownTokenGives401()
        {
            var info = Call<UserInfoResponse>(done => new NortaVexClient("no-such-token").GetUserInfo(done));
            Assert.Equal(HttpStatusCode.Unauthorized, info.RequestStatusCode);
            // Even on a 401 the response is expected to carry a non-null User, so callers can read
            // it without a null check.
            Assert.NotNull(info.User);
        }

        [Fact]
        public void UnreachableServerGivesStatusZeroAndNetworkError()
        {
            // Port 1 on loopback is expected to refuse the connection; the test relies on the
            // client reading this variable when the call is made.
            Environment.SetEnvironmentVariable("NORTAVEX_API_URL", "http://127.0.0.1:1");
            try
            {
                var version = Call<AppVersionResponse>(done => NortaVexClient.GetAppVersion(done));
                Assert.Equal(0, version.Status.StatusCode);
                Assert.StartsWith("Network error: ", version.Status.StatusMessage);
                Assert.Equal((HttpStatusCode)0, version.RequestStatusCode);
            }
            finally
            {
                // Restored because the variable is process-wide and the remaining tests in the
                // collection reach the server through it.
                Environment.SetEnvironmentVariable("NORTAVEX_API_URL", _server.Url);
            }
        }

        [Fact]
        public void AppVersionIsValidatedAgainstTheServersMinimum()
        {
            // ValidateAppVersion reports through a two-argument callback, so both arguments are
            // packed into one Tuple for Call to wait on.
            Func<Tuple<bool, AppVersionResponse>> validate = () => Call<Tuple<bool, AppVersionResponse>>(done =>
                Alnovio.Helpers.AlnovioActionsHelper.ValidateAppVersion((valid, data) => done(Tuple.Create(valid, data))));
            try
            {
                Assert.True(validate().Item1);
                _server.Post("/test/minversion/99.0");
                var tooOld = validate();
                Assert.False(tooOld.Item1);
                Assert.False(string.IsNullOrEmpty(tooOld.Item2.AppVersion.DownloadUrl));
                // A minimum that is not a version number is expected to let the current version
                // pass.
                _server.Post("/test/minversion/beta");
                Assert.True(validate().Item1);
            }
            finally
            {
                // Resets the shared server's minimum so later tests do not see 99.0 or beta.
                _server.Post("/test/minversion/1.0.0.0");
            }
        }

        [Fact]
        public void ResetThenChangePassword()
        {
            var email = _server.AddAccount("first");
            Assert.Equal(10163, Call<ResetPasswordResponse>(done => NortaVexClient.ResetPassword("nobody@example.com", done)).Status.StatusCode);
            // Upper-casing the address checks that the reset finds the account regardless of case.
            Assert.Equal(10160, Call<ResetPasswordResponse>(done => NortaVexClient.ResetPassword(email.ToUpper(), done)).Status.StatusCode);
            // The stub's mail endpoint returns the mailed password as the response body, which is
            // then used to sign in.
            var sent = _server.Get("/test/mail/" + email);

            var client = SignIn(email, sent);
            // After the reset the original password is expected to be refused as the current one,
            // and only the mailed one accepted.
            Assert.Equal(10183, Call<UpdatePasswordResponse>(done => client.UpdatePassword(email, "first", "second", done)).Status.StatusCode);
            Assert.Equal(10180, Call<UpdatePasswordResponse>(done => client.UpdatePassword(email, sent, "second", done)).Status.StatusCode);
            SignIn(email, "second");
        }

        [Fact]
        public void UpdateAccountNames()
        {
            var email = _server.AddAccount("pw");
            var data = Call<UpdateAccountDetailsResponse>(done => SignIn(email, "pw").UpdateAccountDetails(email, "Jane", "Roe", done));
            Assert.Equal(10110, data.Status.StatusCode);
            Assert.Equal("Roe", data.User.LastName);
        }

        [Fact]
        public void TrialIsRefused()
        {
            var email = _server.AddAccount("pw");
            Assert.Equal(30403, Call<StartTrialResponse>(done => SignIn(email, "pw").StartTrial(done)).Status.StatusCode);
            // An account that already had a trial is expected to be refused with a different code
            // than a fresh account.
            email = _server.AddAccount("pw", hadTrial: true);
            Assert.Equal(30401, Call<StartTrialResponse>(done => SignIn(email, "pw").StartTrial(done)).Status.StatusCode);
        }

        [Fact]
        public void TeamPresets()
        {
            // Tier code 1 with one preset; PresetOptions is JSON text inside a JSON string, so it
            // is escaped twice and decodes to
            // {"UI":{"WhoCanView":"Passkey","AllowPrint":false},"ShareOptions":["ViewOnly"]},
            // which ParsedPresetOptions turns back into objects.
            var team = _server.AddAccount("pw", 1, true, "[{\"PresetName\":\"Secret\",\"Order\":1,\"PresetOptions\":\"{\\\"UI\\\":{\\\"WhoCanView\\\":\\\"Passkey\\\",\\\"AllowPrint\\\":false},\\\"ShareOptions\\\":[\\\"ViewOnly\\\"]}\"}]");
            var presets = Call<TeamPresetsResponse>(done => SignIn(team, "pw").GetTeamPresets(done));
            Assert.Equal(40800, presets.Status.StatusCode);
            var options = presets.Presets.Single().ParsedPresetOptions;
            Assert.Equal("Passkey", options.UI.WhoCanView);
            Assert.False(options.UI.AllowPrint);
            Assert.Equal(new[] { "ViewOnly" }, options.ShareOptions);

            // An account with the default tier code 0 is expected to be refused team presets.
            var free = _server.AddAccount("pw");
            Assert.Equal(40801, Call<TeamPresetsResponse>(done => SignIn(free, "pw").GetTeamPresets(done)).Status.StatusCode);
        }

        private ShareInfo Share(NortaVexClient client, string name, string recipients = "[]")
        {
            // Recipients are passed as JSON text, and the object key is bucket/key/ followed by
            // the file name.
            var response = Call<ShareFileResponse>(done => client.ShareFile(new ShareFileRequest { RecipientEmails = recipients, ShareOptions = new[] { "ViewOnly" } }, name, "bucket/key/" + name, done));
            Assert.Equal(10200, response.Status.StatusCode);
            return response.Share;
        }

        [Fact]
        public void SharesArePagedNewestFirstWithTheCursor()
        {
            var email = _server.AddAccount("pw");
            var client = SignIn(email, "pw");
            var names = new[] { "a.txt", "b.txt", "c.txt" };
            foreach (var name in names)
            {
                Share(client, name);
                // The pause gives each share a distinct creation time, so the newest-first order
                // is fixed.
                System.Threading.Thread.Sleep(20);
            }

            var first = Call<ShareRecordsResponse>(done => client.GetSharedRecords(done));
            Assert.Equal(10220, first.Status.StatusCode);
            // The assertions expect pages of two: c and b first, then a alone.
            Assert.Equal(new[] { "c.txt", "b.txt" }, first.Shares.Select(x => x.DocumentPath));
            // Passing the first response back as the cursor asks for the page after it; an empty
            // LastShareGuid marks the last page.
            var second = Call<ShareRecordsResponse>(done => client.GetSharedRecords(done, first));
            Assert.Equal(new[] { "a.txt" }, second.Shares.Select(x => x.DocumentPath));
            Assert.True(string.IsNullOrEmpty(second.LastShareGuid));
        }

        [Fact]
        public void ShareDetailsViewsStatusAndOptions()
        {
            var client = SignIn(_server.AddAccount("pw"), "pw");
            var share = Share(client, "report.pdf", "[{\"email\":\"bob@example.com\"}]");
            Assert.Equal("Active", share.ShareStatus);

            // Requesting the share's path and query on the stub's own Url, with a recipient email,
            // records a view by bob; PathAndQuery drops whatever host ShareUrl names.
            _server.Get(new Uri(share.ShareUrl).PathAndQuery + "?email=bob@example.com");

            var details = Call<SharedFileDetailsResponse>(done => client.GetSharedFileDetails(share.ShareGuid, done));
            Assert.Equal(10480, details.Status.StatusCode);
            var bob = details.Recipients.Single();
            Assert.Equal(1, bob.RecipientTotalViewCount);
            Assert.Equal(1, details.TrackDetails.TotalRecipientsViewed);

            var views = Call<RecipientStatisticsResponse>(done => client.GetRecipientDetails(share.ShareGuid, bob.RecipientUserGuid, done));
            Assert.Equal(10450, views.Status.StatusCode);
            Assert.Equal("bob@example.com", views.Tracks.Single().ParsedVisitorInfo.email);

            Assert.Equal("Disabled", Call<ShareFileResponse>(done => client.DisableShare(share.ShareGuid, done)).Share.ShareStatus);
            // Once the share is disabled, its link is expected to answer with an error status,
            // which WebClient raises as WebException.
            Assert.Throws<WebException>(() => _server.Get(new Uri(share.ShareUrl).PathAndQuery + "?email=bob@example.com"));
            // Updating the options of a disabled share is expected to be refused; the share is
            // then enabled again for the successful update below.
            Assert.Equal(12603, Call<UpdateShareOptionsResponse>(done => client.UpdateShareOptions(new UpdateShareOptionsRequest { ShareGuid = share.ShareGuid }, done)).Status.StatusCode);
            var enabled = Call<ShareFileResponse>(done => client.EnableShare(share.ShareGuid, done));
            Assert.Equal(10270, enabled.Status.StatusCode);
            Assert.Equal("Active", enabled.Share.ShareStatus);

            // ShareOptions = { ... } is a collection initializer: it calls Add on the list the
            // request already holds, so that list must be non-null after construction or this
            // throws NullReferenceException.
            var update = new UpdateShareOptionsRequest { ShareGuid = share.ShareGuid, DestructSeconds = 3600, ShareOptions = { "AllowPrint" } };
            var updated = Call<UpdateShareOptionsResponse>(done => client.UpdateShareOptions(update, done));
            Assert.Equal(12600, updated.Status.StatusCode);
            Assert.Equal(3600, updated.Share.DestructSeconds);
            Assert.Equal(new[] { "AllowPrint" }, updated.Share.ShareOptions);
        }
    }
}
