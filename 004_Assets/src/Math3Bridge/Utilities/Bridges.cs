using Math3Bridge.DataManagers;
using UnityEngine;
using UnityEngine.Events;

namespace Math3Bridge.Utilities.Helper
{
    public delegate void Match3Handler();

    /// <summary>
    /// The player's stock of match-3 items, as the game around the board keeps it.
    /// </summary>
    public interface IItemsBridge
    {
        int getItemsAmount(GameItemData item);

        bool useItem(GameItemData item);

        void addItem(GameItemData item, Match3Handler onComplete, Match3Handler onCancel);
    }

    /// <summary>
    /// The texts of the game around the board.
    /// </summary>
    public interface ILocaleBridge
    {
        SystemLanguage language { get; set; }

        string getLocale(string reference);

        void addLanguageListener(UnityAction languageListener);

        void removeLanguageListener(UnityAction languageListener);
    }
}
