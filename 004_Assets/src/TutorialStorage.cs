/*
 * Saves tutorial progress as indented JSON in tutorialData.json under
 * Application.persistentDataPath and loads it back for the current player. Load returns a fresh,
 * empty record when no file exists. It does the same when the file belongs to a different user id,
 * and in that case it deletes the file first.
 */
using System.Collections.Generic;
using System.IO;
using JaltaBex.Client;
using Newtonsoft.Json;
using UnityEngine;

public class TutorialStorage
{
    public TutorialStorage()
    {
        _path = Path.Combine(Application.persistentDataPath, "tutorialData.json");
        // The player id is read once here, so this instance keeps comparing against that id.
        _userId = GameManager.Instance.playerBl.Id;
    }

    public void Save(TutorialData data)
    {
        var text = JsonConvert.SerializeObject(data, Formatting.Indented);
        File.WriteAllText(_path, text);
    }

    public TutorialData Load()
    {
        if (File.Exists(_path) == false)
            return new TutorialData(new Dictionary<string, bool>(), _userId);
        
        var data = JsonConvert.DeserializeObject<TutorialData>(File.ReadAllText(_path));
        if (data.UserId == _userId)
            return data;
            
        // A mismatched user id means the file holds another player's progress, so it is removed
        // and not reused.
        File.Delete(_path);
        return new TutorialData(new Dictionary<string, bool>(), _userId);
    }

    private readonly string _path;
    private readonly string _userId;
}
