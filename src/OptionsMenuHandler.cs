using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Menu <see cref="OptionsMenuHandler"/>
/// </summary>
public sealed class OptionsMenuHandler : MenuHandler
{
    /// <summary>
    /// Минимальное значение уровня Грамкости музыки/звуковых эффектов
    /// </summary>
    private const int minValue = 0;
    /// <summary>
    /// Максимальное значение уровня Грамкости музыки/звуковых эффектов
    /// </summary>
    private const int maxValue = 100;
    /// <summary>
    /// Регулировка Грамкости музыки
    /// </summary>
    private const int deltaValue = 5;

    /// <summary>
    /// Состояние интерфейса изменилось
    /// </summary>
    private bool valuesChanged;
    /// <summary>
    /// Компонент <see cref="PlayerIdentifier"/>
    /// </summary>
    private PlayerIdentifier playerIdentifier;
    
    /// <summary>
    /// Обработчик выхода из страницы настроек
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.HideAll);
    }

    /// <summary>
    /// Обработчик изменения музыки
    /// </summary>
    /// <param name="value">Величина изменения</param>
    public void OnMusicAxis(float value)
    {
        ChangeMusic(value > 0);
    }

    /// <summary>
    /// Обработчик изменения звуковых эффектов
    /// </summary>
    /// <param name="value">Величина изменения</param>
    public void OnSoundAxis(float value)
    {
        ChangeSound(value > 0);
    }

    /// <summary>
    /// Обработчик изменения яркоти
    /// </summary>
    /// <param name="value"></param>
    public void OnBrightnessAxis(float value)
    {
        ChangeBrightness(value > 0);
    }

    /// <summary>
    /// Обработчик переключения чата
    /// </summary>
    public void OnChat()
    {
        SaveTools.SetBool(PrefsKey.Settings_Chat, !SaveTools.GetBool(PrefsKey.Settings_Chat, false));
        UpdateValues();
    }

    /// <summary>
    /// Обработчик авторизации в twitch
    /// </summary>
    public void OnTwitch()
    {
        Debug.Log("Twitch is pressed");
    }

    /// <summary>
    /// Обработка закрытия страницы настроек
    /// </summary>
    public void OnMenuDeactivated()
    {
        if (valuesChanged)
        {
            SaveTools.Save();
        }
    }

    /// <summary>
    /// Инициализация компонента <see cref="PlayerIdentifier"/>
    /// </summary>
    private void Awake()
    {
        playerIdentifier = GetComponentInParent<PlayerIdentifier>();
    }

    /// <summary>
    /// Увеличение/Уменьшение громкости музыки
    /// </summary>
    /// <param name="increment">Величина изменения</param>
    private void ChangeMusic(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_MusicVolume, deltaValue * (increment ? 1 : -1));

        SceneSingletonBehaviour<AudioManager>.Instance.MusicVolume = value;

        UpdateValues();
    }

    /// <summary>
    /// Увеличение/Уменьшение громкости звуковых эффектов
    /// </summary>
    /// <param name="increment">Величина изменения</param>
    private void ChangeSound(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_SoundsVolume, deltaValue * (increment ? 1 : -1));

        SceneSingletonBehaviour<AudioManager>.Instance.SoundsVolume = value;

        UpdateValues();
    }

    /// <summary>
    /// Изменение яркости
    /// </summary>
    /// <param name="increment"></param>
    public void ChangeBrightness(bool increment)
    {
        var value = IncrementIntPref(PrefsKey.Settings_Brightness, deltaValue * (increment ? 1 : -1));

        SceneSingletonBehaviour<EffectsManager>.Instance.Brightness = value;

        UpdateValues();
    }

    /// <summary>
    /// Обработчик обновления элементов <see cref="Selectable"/> реагиющих на событие <see cref="IValueChanged"/>
    /// </summary>
    private void UpdateValues()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.ExecuteHierarchyAll<IValueChanged>(null, (x, y) => x.OnValueChanged());
        }

        // In the Tilt Five per-player UI, the player's selection is cancelled so the next axis
        // input does not move focus off this control.
        if (playerIdentifier != null)
        {
            CancelSelection();
        }
        
        // Marks the settings to be written to disk when the menu closes.
        valuesChanged = true;
    }

    /// <summary>
    /// Увеличение/Уменьшение параметра из хранилища
    /// </summary>
    /// <param name="key">Ключ доступа к целочисленному преференсу</param>
    /// <param name="delta">Регулировка значения</param>
    /// <returns>Возвращает обновленное значение или минимально/максимальное</returns>
    private int IncrementIntPref(PrefsKey key, int delta)
    {
        // A preference that was never set starts at maxValue.
        var value = SaveTools.GetInt(key, maxValue) + delta;
        // Stepping past either end wraps around instead of stopping. Example: 100 + 5 gives 0, and
        // 0 - 5 gives 100.
        value = value > maxValue ? minValue : value < minValue ? maxValue : value;
        SaveTools.SetInt(key, value);
        return value;
    }

    /// <summary>
    /// Отмена выбора пунка, в случае если устанавливается логический свич
    /// </summary>
    private void CancelSelection()
    {
        if (EventSystem.current is TiltFiveEventSystem tiltFiveEventSystem)
        {
            tiltFiveEventSystem.TryCancelSelection(playerIdentifier.PlayerIndex);
        }
    }
}
