using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Settings and progress kept per child profile over PlayerPrefs. Each key is stored under the
/// current user's id, so children never see each other's values. The users themselves and the
/// current user's id are kept in PlayerPrefs too, so they survive a restart.
/// </summary>
public static class GamePreferences
{
    public class UserInfo
    {
        public int id;
        public string firstname;
        public string lastname;
        public int age;
        public bool boy;
        // Place in the profile list: users are shown in the order they were added.
        public int order;
        // A deleted user keeps its id, so that no other user ever gets its saved values.
        public bool deleted;
    }

    private const string UsersCountKey = "users_count";
    private const string CurrentUserKey = "current_user";

    private static string UserKey(int id, string key)
    {
        return "user" + id + "/" + key;
    }

    private static string CurrentKey(string key)
    {
        return UserKey(GetCurrentID(), key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(CurrentKey(key), defaultValue);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(CurrentKey(key), defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(CurrentKey(key), value);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(CurrentKey(key), value);
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(CurrentKey(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(CurrentKey(key));
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    // Stores a new user after the others and returns its id; the current user does not change.
    public static int AddUser(UserInfo info)
    {
        int id = PlayerPrefs.GetInt(UsersCountKey, 0);
        info.id = id;
        info.order = id;
        info.deleted = false;
        PlayerPrefs.SetString(UserKey(id, "firstname"), info.firstname ?? string.Empty);
        PlayerPrefs.SetString(UserKey(id, "lastname"), info.lastname ?? string.Empty);
        PlayerPrefs.SetInt(UserKey(id, "age"), info.age);
        PlayerPrefs.SetInt(UserKey(id, "boy"), info.boy ? 1 : 0);
        PlayerPrefs.SetInt(UsersCountKey, id + 1);
        PlayerPrefs.Save();
        return id;
    }

    public static void DelUser(int id)
    {
        PlayerPrefs.SetInt(UserKey(id, "deleted"), 1);
        PlayerPrefs.Save();
    }

    // Makes the user current. -1 keeps the user chosen last (the first user before any choice),
    // unless that user has been deleted: then the first remaining user becomes current.
    public static void SetUser(int id)
    {
        if (id < 0)
        {
            UserInfo current = GetUsersList().FirstOrDefault(user => user.id == GetCurrentID());
            UserInfo first = GetUsersList().FirstOrDefault(user => !user.deleted);
            if (current == null || !current.deleted || first == null)
                return;
            id = first.id;
        }
        PlayerPrefs.SetInt(CurrentUserKey, id);
        PlayerPrefs.Save();
    }

    public static int GetCurrentID()
    {
        return PlayerPrefs.GetInt(CurrentUserKey, 0);
    }

    public static IEnumerable<UserInfo> GetUsersList()
    {
        int count = PlayerPrefs.GetInt(UsersCountKey, 0);
        for (int id = 0; id < count; id++)
        {
            yield return new UserInfo
            {
                id = id,
                firstname = PlayerPrefs.GetString(UserKey(id, "firstname"), string.Empty),
                lastname = PlayerPrefs.GetString(UserKey(id, "lastname"), string.Empty),
                age = PlayerPrefs.GetInt(UserKey(id, "age"), 0),
                boy = PlayerPrefs.GetInt(UserKey(id, "boy"), 0) == 1,
                order = id,
                deleted = PlayerPrefs.GetInt(UserKey(id, "deleted"), 0) == 1
            };
        }
    }
}
