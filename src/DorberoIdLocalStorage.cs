/*
 * Keeps the signed-in account, a list of remembered emails with tokens, and a pending code request
 * in one JSON document, stored encrypted as a file under the persistent data path. The constructor
 * loads that file at once. When no file exists, it moves the old PlayerPrefs values into memory,
 * deletes those keys, creates the directory and writes a new file. Each mutating method changes
 * the in-memory copy first and then rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class DorberoIdLocalStorage
    {
        /// <summary>
        /// Production and test use separate files, so the two environments keep separate accounts.
        /// </summary>
        private const string PROD_FILE_NAME = "dorbero/dorberoid.data";
        private const string TEST_FILE_NAME = "dorbero/dorberoid-test.data";

        private readonly string _filePath;

        private DorberoIdLocalData _localData;

        /// <summary>
        /// The key derived from this passphrase must not change, or files that already exist can no
        /// longer be decrypted.
        /// </summary>
        private readonly Encryptor _encryptor = new Encryptor("<LOCAL_STORAGE_PASSPHRASE>");

        public DorberoIdLocalStorage(bool isProduction)
        {
            string fileName = isProduction ? PROD_FILE_NAME : TEST_FILE_NAME;
            _filePath = Path.Combine(Application.persistentDataPath, fileName);

            // Because loading happens here, every getter below reads only from memory.
            ReadLocalData();
        }

        public void SaveAccount(Account account)
        {
            _localData.account = account.internalAccount;
            WriteLocalData();
        }

        public void RemoveAccount()
        {
            _localData.account = null;
            WriteLocalData();
        }

        public Account GetAccount()
        {
            if (_localData.account != null)
            {
                return new Account(_localData.account, true);
            }
            return null;
        }

        public int GetSavedEmailsCount()
        {
            // A missing list counts as zero, so callers can loop over indexes without a null
            // check.
            return _localData.savedEmails == null ? 0 : _localData.savedEmails.Count;
        }

        public string GetSavedEmail(int index)
        {
            // Callers must keep index below GetSavedEmailsCount(), which returns 0 when no list
            // exists.
            return _localData.savedEmails[index].email;
        }

        public string GetSavedEmailToken(string email)
        {
            // Returns null both when no list exists and when the email is absent. Matching uses
            // exact, case-sensitive string equality.
            return _localData.savedEmails?.FirstOrDefault(a => a.email == email)?.token;
        }

        public void AddSavedEmail(string email, string token)
        {
            if (_localData.savedEmails == null)
            {
                _localData.savedEmails = new List<SavedEmail>();
            }

            // Emails act as unique keys: an existing entry only gets its token replaced. The file
            // is rewritten only if the token changed, so re-adding the same email with the same
            // token writes nothing.
            var savedEmail = _localData.savedEmails.FirstOrDefault(a => a.email == email);
            if (savedEmail != null)
            {
                if (savedEmail.token != token)
                {
                    savedEmail.token = token;
                    WriteLocalData();
                }
            }
            else
            {
                _localData.savedEmails.Add(new SavedEmail { email = email, token = token });
                WriteLocalData();
            }
        }

        public void RemoveSavedEmail(string email)
        {
            if (_localData.savedEmails != null)
            {
                // RemoveAll drops every entry with that email, and the disk write is skipped when
                // nothing matched.
                var countRemoved = _localData.savedEmails.RemoveAll(a => a.email == email);
                if (countRemoved > 0)
                {
                    WriteLocalData();
                }
            }
        }

        public SavedCodeRequest GetCodeRequest()
        {
            return _localData.codeRequest;
        }

        public void SaveCodeRequest(SavedCodeRequest codeRequest)
        {
            _localData.codeRequest = codeRequest;
            WriteLocalData();
        }

        public void RemoveCodeRequest()
        {
            _localData.codeRequest = null;
            WriteLocalData();
        }

        private void ReadLocalData()
        {
            // An existing file takes precedence, so migration from PlayerPrefs runs only when no
            // file is found.
            if (File.Exists(_filePath))
            {
                try
                {
                    byte[] content = File.ReadAllBytes(_filePath);
                    string json = _encryptor.Decrypt(content);
                    DorberoIdDebug.LogDebug("Read Local Data");
                    _localData = JsonConvert.DeserializeObject<DorberoIdLocalData>(json);
                }
                catch (Exception e)
                {
                    // Decryption and parse failures are logged and not rethrown, so construction
                    // still completes.
                    DorberoIdDebug.LogError(String.Format("Cann't parse DorberoId locald data. {0}", e.Message));
                }
            }
            else
            {
                // The order matters. Migrated values must be in memory before WriteLocalData, and
                // the directory must exist before the file is written into it.
                MigrateFromPlayerPrefs();
                CreateLocalDirectory();
                WriteLocalData();
            }
        }

        private void MigrateFromPlayerPrefs()
        {
            // Each key is read and then deleted, so a value moves into the file once and is not
            // migrated again.
            _localData.account = ReadAndDeletePlayerPrefs<InternalAccount>("dorbero_id_current_account");
            _localData.savedEmails = ReadAndDeletePlayerPrefs<List<SavedEmail>>("dorbero_id_saved_emails");
            _localData.codeRequest = ReadAndDeletePlayerPrefs<SavedCodeRequest>("dorbero_id_saved_code_request");
            // Flushes the key deletions to PlayerPrefs' persistent storage.
            PlayerPrefs.Save();
        }

        private void CreateLocalDirectory()
        {
            var directoryName = Path.GetDirectoryName(_filePath);
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
        }

        private void WriteLocalData()
        {
            // The whole document is serialized, encrypted and overwritten in one call; there is no
            // partial update.
            var json = JsonConvert.SerializeObject(_localData);
            byte[] content = _encryptor.Encrypt(json);
            File.WriteAllBytes(_filePath, content);
        }

        private T ReadAndDeletePlayerPrefs<T>(string key)
        {
            T val = ReadPlayerPrefs<T>(key);

            PlayerPrefs.DeleteKey(key);
            return val;
        }

        private T ReadPlayerPrefs<T>(string key)
        {
            // A null default lets an absent key be told apart from a stored value.
            var stringValue = PlayerPrefs.GetString(key, null);
            if (stringValue != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<T>(stringValue);
                }
                catch
                {
                    // Unparseable JSON is logged and treated like a missing key, returning
                    // default(T), which is null for the list and for SavedCodeRequest.
                    Debug.LogErrorFormat("Cann't parse value {0}", key);
                }
            }

            return default(T);
        }
    }
}
