using System.IO;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

namespace MyLife
{
    /// <summary>
    /// The Game scene's prefabs and panels as wired in the scene, and the saved game: read in
    /// Awake, before anything uses it, and written by Save and on quit.
    /// </summary>
    public class GameCanvas : MonoSingleton<GameCanvas>
    {
        public Transform DialogContainer;
        public GameObject CustomDialog;
        public GameObject CustomDialogNoDestroy;
        public GameObject CustomDialogTapDestroy;
        public GameObject EasySlider;
        public GameObject BlinkCanvas;
        public Button Option;
        public Text Text;
        public Image Image;
        public InputField InputField;
        public Dropdown Dropdown;
        public Transform ProfilePanel;
        public DeathPanel DeathPanel;
        public ActivitiesPanel Activities;
        public LovePanel LovePanel;
        public RelationshipPanel RelationshipPanel;

        static GameCanvas()
        {
            // Sprites are computed from saved ids, never written.
            JsonMapper.RegisterExporter<Sprite>((sprite, writer) => writer.Write((string)null));
        }

        private void Awake()
        {
            PersonCollection.Loading = true;
            PlayerGuid guid;
            PersonCollection persons;
            UserInfo user;
            try
            {
                guid = Read<PlayerGuid>("PlayerGuid");
                persons = Read<PersonCollection>("Persons");
                user = Read<UserInfo>("UserInfo");
            }
            finally
            {
                PersonCollection.Loading = false;
            }

            if (guid == null)
            {
                guid = new PlayerGuid();
                Write("PlayerGuid", guid);
            }
            Singleton<PlayerGuid>.SetInstance(guid);
            if (user?.Me == null || persons == null)
            {
                Singleton<PersonCollection>.SetInstance(null);
                Singleton<UserInfo>.SetInstance(null);
                return;
            }
            // The player is saved in both files; the collection's copy is the one relatives point to.
            user.Me = persons.FindPerson(user.Me.InstanceID) ?? user.Me;
            Singleton<PersonCollection>.SetInstance(persons);
            Singleton<UserInfo>.SetInstance(user);
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        public void Save()
        {
            Write("PlayerGuid", Singleton<PlayerGuid>.Instance);
            if (UserInfo.HasInstance() && UserInfo.Instance.Me != null)
            {
                Write("Persons", Singleton<PersonCollection>.Instance);
                Write("UserInfo", UserInfo.Instance);
            }
        }

        private static string PathOf(string name)
        {
            return Path.Combine(Application.persistentDataPath, name + ".json");
        }

        /// <summary>The saved object, or null when there is none or it cannot be read.</summary>
        private static T Read<T>(string name) where T : class
        {
            string path = PathOf(name);
            return File.Exists(path) ? LocalSave.ReadJson<T>(path) : null;
        }

        /// <summary>Writes a temp file first so a broken write never replaces a good save.</summary>
        private static void Write(string name, object value)
        {
            string path = PathOf(name);
            File.WriteAllText(path + ".tmp", JsonMapper.ToJson(value));
            File.Move(path + ".tmp", path, true);
        }
    }
}
