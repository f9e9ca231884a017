using Assets.Scripts.Workshop;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Localization;

namespace Assets.Scripts.Controllers.Game
{
	/// <summary>
	/// Singleton list of editor tracks (simple paths, nodes and dialogs) keyed by Id, plus helpers
	/// that keep NPC spawner references in step with it.
	/// </summary>
	public class TrackController
	{
		private const int MAX_LENGTH_DIALOG_NAME = 11;

		private readonly List<WorkshopTrackData> _trackList = new List<WorkshopTrackData>();
		private static readonly TrackController _instance = new TrackController();

		/// <summary>
		///  Инстанс.
		/// </summary>
		public static TrackController Instance
		{
			get
			{
				return _instance;
			}
		}

		/// <summary>
		/// Установить TrackList.
		/// </summary>
		public static void SetTrackList(List<WorkshopTrackData> trackList)
		{
			_instance._trackList.Clear();
			// Stores the caller's entries, not copies, so edits through either list affect the
			// same track objects.
			_instance._trackList.AddRange(trackList);
		}
		/// <summary>
		/// Удаление всех простых/обычных треков.
		/// </summary>
		public static void ClearAllSimpleTracks()
		{
			// Удаление всех треков простого типа (простые/обычные треки), так же для
			//	проверки треков используемых NpcSpawner'ами.
			_instance._trackList.RemoveAll(e => e.TypeTrack == WorkshopTrackData.TypeTrackE.Simple);
		}
		/// <summary>
		/// Получить TrackList.
		/// </summary>
		public static List<WorkshopTrackData> GetTrackList()
		{
			return _instance._trackList;
		}

		/// <summary>
		/// Добавить новый трек.
		/// </summary>
		public static int AddNewTrack(WorkshopTrackData track)
		{
			// Any Id already set on the track is overwritten with the lowest free one.
			track.Id = GetTrackNextId();
            _instance._trackList.Add(track);
			return track.Id;
		}
		/// <summary>
		/// Текущее получение ID for track.
		/// </summary>
		private static int GetTrackNextId()
		{
			// Returns the smallest positive Id not in use: with Ids 1, 2 and 4 present this gives
			// 3. Ids therefore start at 1.
			var id = 0;
			var next = true;
			while (next)
			{
				id++;
				next = _instance._trackList.Exists(e => e.Id == id);
			}
			return id;
		}
		/// <summary>
		/// Получить Id из имени точки.
		/// </summary>
		public static int GetNodeId(string name)
		{
			var track = _instance._trackList.Find(e => e.Name == name && e.TypeTrack == WorkshopTrackData.TypeTrackE.Node);
			return track != null ? track.Id : -1;
		}
		/// <summary>
		/// Проверка существования Node.
		/// </summary>
		public static bool CheckExistNode(string name)
		{
			return _instance._trackList.Exists(e => e.Name == name && e.TypeTrack == WorkshopTrackData.TypeTrackE.Node);
		}
		/// <summary>
		/// Получить имя Id.
		/// </summary>
		public static string GetTrackName(int id)
		{
			// Throws NullReferenceException when no track has this id.
			return _instance._trackList.Find(e => e.Id == id).Name;
		}
		/// <summary>
		/// Получить трек по id
		/// </summary>
		public static WorkshopTrackData GetTrack(int id)
		{
			return _instance._trackList.Find(e => e.Id == id);
		}
		/// <summary>
		/// Обновить трек.
		/// </summary>
		public static void UpdateTrack(WorkshopTrackData track, int id)
		{
			var editItem = _instance._trackList.Find(e => e.Id == id);
			// Throws when no track has this id; the found entry is updated in place from the given
			// track.
			editItem.Copy(track);
        }
        /// <summary>
        /// Конвертация из ScrollTrackBase.
        /// </summary>
        public static WorkshopTrackData ConvertToWorkshopTrackData(ScrollTrackBase trackBase)
        {
            var simpleData = new WorkshopTrackData();
            simpleData.Name = trackBase.GetName();
            simpleData.SetNodesList(trackBase.GetNodeDataList());
            return simpleData;
        }
        
        /// <summary>
        /// Получить диалог из id.
        /// </summary>
        public static string GetDialogFromId(int id)
		{
			var track = _instance._trackList.Find(e => e.Id == id);
			if (track != null)
			{
				return track.Dialog;
			}
			return string.Empty;
		}

		public static WorkshopTrackData.TypeSoundE GetTypeSound(int id)
		{
		    // Throws NullReferenceException when no track has this id.
		    return _instance._trackList.Find(e => e.Id == id).TypeSound;
		}

		public static string CutDialogToName(string dialog) {
			string result = string.Empty;
			// Names keep at most 11 characters: a 20-character dialog becomes its first 11.
			if (dialog.Length < MAX_LENGTH_DIALOG_NAME) {
				result = dialog;
			} else {
				result = dialog.Remove(MAX_LENGTH_DIALOG_NAME, dialog.Length - MAX_LENGTH_DIALOG_NAME);
			}
			return result;
		}
		/// <summary>
		/// Установить диалог из id.
		/// </summary>
		public static void SetDialogFromId(int id, string newName, string dialog)
		{
			var track = _instance._trackList.Find(e => e.Id == id);
			if (track != null)
			{
				track.Name = newName;
				track.Dialog = dialog;
			}
		}
		/// <summary>
		/// Установить тип звука.
		/// </summary>
		public static void SetSoundType(int id, WorkshopTrackData.TypeSoundE typeSound)
		{
			var track = _instance._trackList.Find(e => e.Id == id);
			if (track != null)
			{
				track.TypeSound = typeSound;
			}
		}
		/// <summary>
		/// Диалог ли.
		/// </summary>
		public static bool IsDialog(int id)
		{
			var track = _instance._trackList.Find(e => e.Id == id);
			if (track != null && track.TypeTrack == WorkshopTrackData.TypeTrackE.Dialog)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Точка ли.
		/// </summary>
		public static bool IsNode(int id)
		{
			var track = _instance._trackList.Find(e => e.Id == id);
			if (track != null && track.TypeTrack == WorkshopTrackData.TypeTrackE.Node)
			{
				return true;
			}

			return false;
		}

        /// <summary>
        /// Проверить существует ли такой id на NpcSpawner'e (превысивший максимальное число).
        /// </summary>
        /// <param name="id">Id.</param>
        /// <param name="maxCount">Максимальное число.</param>
        /// <returns>trueе если Id превысил максимальное число.</returns>
        public static bool CheckExistIDToNpcSpawners(int id, int maxCount)
        {
            var count = 0;
            var npcSpawners = WorkshopController.GetItemsList().Where(e => e.GetData().ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem).ToList();
            foreach (var itemData in npcSpawners)
            {
                foreach (var trackId in itemData.GetData().NpcSpawnerRef.TrackIdList)
                {
                    if (id == trackId)
                    {
                        count++;
                    }
                }
            }
            // True only when the id is referenced more than maxCount times in total over all
            // spawners, counting repeats within one spawner.
            if (count > maxCount)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Удалить trackId у всех NpcSpawner'ов.
        /// </summary>
        public static void RemoveTrackWithIdFromNpcSpawner(int id)
        {
            const int IGNORE_NULL_VALUE = -1;
            // Ids of -1 and below mean "no track" and are skipped.
            if (id <= IGNORE_NULL_VALUE)
            {
                return;
            }
            var npcSpawners = WorkshopController.GetItemsList().Where(e => e.GetData().ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem).ToList();
            foreach (var itemData in npcSpawners)
            {
                itemData.GetData().NpcSpawnerRef.RemoveTrackId(id);
            }
        }
        /// <summary>
        /// Удалить точки и диалоги, на которые не ссылается ни один NpcSpawner.
        /// </summary>
        public static void RemoveTrackWithNullRef()
        {
            var npcSpawners = WorkshopController.GetItemsList().Where(e => e.GetData().ItemType == ScrollItemBase.ItemTypeE.NpcSpawnerItem).ToList();
            // Only nodes and dialogs are pruned; simple tracks stay even when no spawner refers to
            // them.
            for (var i = 0; i < _instance._trackList.Count; ++i)
            {
                // Проверка и страховка у типа иконок.
                if ((_instance._trackList[i].TypeTrack == WorkshopTrackData.TypeTrackE.Node ||
                    _instance._trackList[i].TypeTrack == WorkshopTrackData.TypeTrackE.Dialog))
                {
                    // Проверка на существоване, если не найдена то удалить.
                    // 1. Как минимум один раз должна быть найдена.
                    var countSearch = 0;
                    foreach (var itemData in npcSpawners)
                    {
                        if (itemData.GetData().NpcSpawnerRef.IsExistsTrackId(_instance._trackList[i].Id))
                        {
                            countSearch++;
                        }
                    }
                    // 2. Все NpcSpawner'ы не ссылаются на объект.
                    if (countSearch <= 0)
                    {
                        // The removal runs before the decrement, so the index still points at the
                        // entry being removed; stepping back keeps the next entry from being
                        // skipped.
                        _instance._trackList.RemoveAll(e => e.Id == _instance._trackList[i].Id);
                        --i;
                    }
                }
            }
        }

        /// <summary>
        /// Удалить id из _trackList.
        /// </summary>
        /// <param name="id"></param>
        public static void RemoveTrackWithId(int id)
		{
			_instance._trackList.RemoveAll(e => e.Id == id);
		}
	}
}
