using UnityEngine;

/// <summary>
/// Menu <see cref="PopupMenuHandler"/>
/// </summary>
public class PopupMenuHandler : MenuHandler
{
    /// <summary>
    /// Ссылка на элемент интерфейса заголовка окна
    /// </summary>
    [SerializeField] private TMPro.TextMeshProUGUI header;

    /// <summary>
    ///  Ссылка на содержимого окна
    /// </summary>
    [SerializeField] private TMPro.TextMeshProUGUI message;

    /// <summary>
    /// Фиксация изменения состояния интерфейса
    /// </summary>
    public void OnActivated()
    {
        header.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(PopupTools.CurrentHeader);
        message.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(PopupTools.CurrentMessage);
    }

    /// <summary>
    /// Обработчик закрытия всплывающего окна
    /// </summary>
    public void OnOk()
    {
        // Clears the current popup before closing, so PopupTools can show a new one.
        PopupTools.Current = PopupType.None;

        SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
    }
}
