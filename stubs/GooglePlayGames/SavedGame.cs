// Stand-in for the Google Play Games plugin's saved-games API: files kept in memory by name for the life of
// the process (one device), open to the signed-in user only.
using System;
using System.Collections.Generic;
using System.Linq;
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
        readonly ILocalUser user;
        readonly Dictionary<string, SavedFile> files = new Dictionary<string, SavedFile>();

        public SavedGameClient(ILocalUser user) { this.user = user; }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedFile file;
            if (!user.authenticated) callback(SavedGameRequestStatus.AuthenticationError, null);
            else callback(SavedGameRequestStatus.Success, files.TryGetValue(filename, out file) ? file : new SavedFile { Filename = filename, Description = string.Empty });
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedFile file;
            if (files.TryGetValue(metadata.Filename, out file)) completedCallback(SavedGameRequestStatus.Success, (byte[])file.Data.Clone());
            else completedCallback(SavedGameRequestStatus.InternalError, null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedFile file = new SavedFile { Filename = metadata.Filename, Description = updateForMetadata.UpdatedDescription ?? metadata.Description,
                Data = (byte[])updatedBinaryData.Clone() };
            files[file.Filename] = file;
            callback(SavedGameRequestStatus.Success, file);
        }

        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            if (!user.authenticated) callback(SelectUIStatus.AuthenticationError, null);
            else if (files.Count == 0) callback(SelectUIStatus.UserClosedUI, null);
            else callback(SelectUIStatus.SavedGameSelected, files.Values.First());
        }
    }
}
