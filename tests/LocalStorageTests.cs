/*
 * Checks DorberoIdLocalStorage persistence: what is saved or removed must read back the same in a
 * later launch, the file must not hold the data in plain text, and old PlayerPrefs values are
 * carried over on first use. The constructor flag picks which file is used.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

namespace BackOfficeSDK.Tests
{
    public class LocalStorageTests
    {
        [Fact]
        public void AccountEmailsAndCodeRequestAreKeptEncryptedForTheNextLaunch()
        {
            Engine.NewDevice();
            // The true flag selects a different file from false, which the last assertion of this
            // test relies on.
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(true);
            InternalAccount account = new InternalAccount
            {
                id = 42,
                token = "token-of-a-registered-player-that-is-long-enough-to-need-several-reads",
                email = "player@example.com",
                applications = new UserApplicationData[0],
                links = new List<UserServiceData> { new UserServiceData { id = "1", type = "facebook", userName = "fb-player" } }
            };
            storage.SaveAccount(new Account(account, true));
            storage.AddSavedEmail("old@example.com", "old-token");
            storage.SaveCodeRequest(new SavedCodeRequest { email = "player@example.com", requestId = "req-1", linkType = "google", linkToken = "ltk" });

            // The raw file bytes are read as UTF-8 and must not contain the email, which shows the
            // content is stored in encoded form.
            string file = Path.Combine(Application.persistentDataPath, "dorbero/dorberoid.data");
            Assert.DoesNotContain("player@example.com", Encoding.UTF8.GetString(File.ReadAllBytes(file)));

            // The restart drops in-memory state, so a new storage instance has to read everything
            // back from the file.
            Engine.Restart();
            DorberoIdLocalStorage later = new DorberoIdLocalStorage(true);
            Account restored = later.GetAccount();
            Assert.Equal(42, restored.Id);
            Assert.Equal(account.token, restored.Token);
            Assert.True(restored.IsRegistered);
            Assert.True(restored.IsAnyAccountLinked("facebook"));
            Assert.Equal("old@example.com", later.GetSavedEmail(0));
            Assert.Equal("old-token", later.GetSavedEmailToken("old@example.com"));
            Assert.Equal("req-1", later.GetCodeRequest().requestId);
            Assert.Equal("ltk", later.GetCodeRequest().linkToken);

            // The test server's file is another one.
            Assert.Null(new DorberoIdLocalStorage(false).GetAccount());
        }

        [Fact]
        public void RemovedEntriesStayRemovedAfterARestart()
        {
            Engine.NewDevice();
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(false);
            storage.SaveAccount(new Account(new InternalAccount { id = 1, token = "t" }, true));
            storage.AddSavedEmail("a@example.com", "t1");
            storage.AddSavedEmail("a@example.com", "t2");
            storage.AddSavedEmail("b@example.com", "t3");
            storage.SaveCodeRequest(new SavedCodeRequest { email = "a@example.com", requestId = "r" });
            storage.RemoveAccount();
            storage.RemoveSavedEmail("b@example.com");
            storage.RemoveCodeRequest();

            Engine.Restart();
            DorberoIdLocalStorage later = new DorberoIdLocalStorage(false);
            Assert.Null(later.GetAccount());
            Assert.Equal(1, later.GetSavedEmailsCount());
            Assert.Equal("t2", later.GetSavedEmailToken("a@example.com"));
            Assert.Null(later.GetCodeRequest());
        }

        [Fact]
        public void FirstRunMovesTheOldPlayerPrefsValuesIntoTheFile()
        {
            Engine.NewDevice();
            // The old values use short JSON names, such as "tk" for the token and "req" for the
            // request id, which the migration must map.
            PlayerPrefs.SetString("dorbero_id_current_account", "{\"id\":5,\"token\":\"old-tk\",\"email\":\"p@example.com\"}");
            PlayerPrefs.SetString("dorbero_id_saved_emails", "[{\"email\":\"q@example.com\",\"tk\":\"q-tk\"}]");
            PlayerPrefs.SetString("dorbero_id_saved_code_request", "{\"req\":\"r9\",\"email\":\"p@example.com\"}");

            // Constructing the storage is what runs the migration; no other call is made before
            // reading.
            DorberoIdLocalStorage storage = new DorberoIdLocalStorage(true);

            Assert.Equal(5, storage.GetAccount().Id);
            Assert.Equal("q-tk", storage.GetSavedEmailToken("q@example.com"));
            Assert.Equal("r9", storage.GetCodeRequest().requestId);
            // The old key is deleted after the move, so a later launch cannot migrate it a second
            // time.
            Assert.False(PlayerPrefs.HasKey("dorbero_id_current_account"));

            Engine.Restart();
            // After the restart the token still reads back, which shows the migrated values
            // reached the file and not only memory.
            Assert.Equal("old-tk", new DorberoIdLocalStorage(true).GetAccount().Token);
        }
    }
}
