// Stand-in for the Google Play Games plugin's saved-games API: files kept by name in the account's cloud, the
// file PlayGamesPlatform.CloudFile names (JSON, the data in base64), which outlives the game and can be shared
// by several phones; open to the signed-in user only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime }
    public enum SavedGameRequestStatus { Success, AuthenticationError, InternalError }
    public enum SelectUIStatus { SavedGameSelected, UserClosedUI, AuthenticationError }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
        string Description { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public string UpdatedDescription { get; private set; }

        public class Builder
        {
            string description;

            public Builder WithUpdatedDescription(string description)
            {
                this.description = description;
                return this;
            }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { UpdatedDescription = description }; }
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);
    }

    class SavedFile : ISavedGameMetadata
    {
        public string Filename { get; set; }
        public string Description { get; set; }
        public byte[] Data;
    }

    class SavedGameClient : ISavedGameClient
    {
        static readonly JsonSerializerOptions opts = new JsonSerializerOptions { IncludeFields = true };
        readonly ILocalUser user;

        public SavedGameClient(ILocalUser user) { this.user = user; }

        // Read afresh on each call: another phone of the account may have written since.
        static Dictionary<string, SavedFile> Files()
        {
            string path = PlayGamesPlatform.CloudFile;
            return File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, SavedFile>>(File.ReadAllText(path), opts) : new Dictionary<string, SavedFile>();
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedFile file;
            if (!user.authenticated) callback(SavedGameRequestStatus.AuthenticationError, null);
            else callback(SavedGameRequestStatus.Success, Files().TryGetValue(filename, out file) ? file : new SavedFile { Filename = filename, Description = string.Empty });
        }

        /// <summary>
        /// Only a file that CommitUpdate has written reads back; a name that was opened but never
        /// written gives InternalError here, whereas the plugin reads a newly opened file as empty
        /// data with Success.
        /// </summary>
        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedFile file;
            if (Files().TryGetValue(metadata.Filename, out file)) completedCallback(SavedGameRequestStatus.Success, file.Data);
            else completedCallback(SavedGameRequestStatus.InternalError, null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedFile file = new SavedFile { Filename = metadata.Filename, Description = updateForMetadata.UpdatedDescription ?? metadata.Description,
                Data = updatedBinaryData };
            Dictionary<string, SavedFile> files = Files();
            files[file.Filename] = file;
            File.WriteAllText(PlayGamesPlatform.CloudFile, JsonSerializer.Serialize(files, opts));
            callback(SavedGameRequestStatus.Success, file);
        }

        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            // No screen appears in this stub, unlike the plugin's selection UI: when there are
            // saved files, the first one is picked as if the user chose it, and when there are
            // none, the result is as if the user closed the screen; the title, the limit and the
            // create and delete flags are ignored.
            if (!user.authenticated) callback(SelectUIStatus.AuthenticationError, null);
            else if (Files().Count == 0) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, Files().Values.First());
        }
    }
}
