using System.IO;
using System.Runtime.Serialization;
using UnityEngine;

namespace Assets.Scripts.Controllers.Game.SaveGame
{
    /// <summary>
    /// The player's save game, kept in an XML file under the persistent data path. The save data is
    /// [Serializable] with private fields and no parameterless constructors, so it is written field
    /// by field, and read back without running its constructor (which saves). XmlSerializer (the
    /// Serializator of the app data) sees only public read/write members and cannot build them.
    /// </summary>
    public class SaveGameController
    {
        private const string FILE_NAME = "savegame.xml";
        private const string COPY_FILE_NAME = "savegame_copy.xml";

        private static readonly SaveGameController _instance = new SaveGameController();

        private readonly DataContractSerializer _serializer = new DataContractSerializer(typeof(SaveGameData));
        private SaveGameData _saveGameData;
        private bool _copyCreated;

        public static SaveGameController Instance
        {
            get { return _instance; }
        }

        private static string SavePath
        {
            get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
        }

        /// <summary>
        /// Read from the file on first use; null while the player has no save game. A save of an
        /// older version is brought up to the current one (and saved); a save stamped by another
        /// build is reported as needing a rewrite.
        /// </summary>
        public SaveGameData GetSaveGameData()
        {
            if (_saveGameData == null && File.Exists(SavePath))
            {
                SaveGameData saveGameData;
                using (var stream = File.OpenRead(SavePath))
                {
                    saveGameData = (SaveGameData)_serializer.ReadObject(stream);
                }
                // Held before the update, so that the saves it makes write it.
                _saveGameData = saveGameData;
                _copyCreated = false;
                saveGameData.CheckForUpdates();
                if (saveGameData.NeedRewriteSavegameAndLoosAllProgress())
                {
                    Debug.LogWarning("SaveGameController: " + SavePath + " was written by another build and needs a rewrite");
                }
            }
            return _saveGameData;
        }

        /// <summary>
        /// At the level start: the save game on file, or a new game, saved at once, when there is
        /// none.
        /// </summary>
        public void Init()
        {
            if (GetSaveGameData() == null)
            {
                _saveGameData = new SaveGameData();
                Save();
            }
        }

        public bool SaveGameDataExists()
        {
            return GetSaveGameData() != null;
        }

        /// <summary>
        /// Writes the save game held to the file. Nothing is held while a save game is being read or
        /// created, so the saves its own code makes then write nothing.
        /// </summary>
        public void Save()
        {
            if (_saveGameData == null)
            {
                return;
            }
            using (var stream = File.Create(SavePath))
            {
                _serializer.WriteObject(stream, _saveGameData);
            }
        }

        /// <summary>
        /// Keeps a copy of the save file as it was read, before an update rewrites it. The update
        /// calls this again on each of its steps, after its own saves; only the first call after
        /// the read copies.
        /// </summary>
        public void CreateCopy()
        {
            if (!_copyCreated && File.Exists(SavePath))
            {
                File.Copy(SavePath, Path.Combine(Application.persistentDataPath, COPY_FILE_NAME), true);
                _copyCreated = true;
            }
        }
    }
}
