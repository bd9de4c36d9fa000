using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// Menu <see cref="PerksMenuHandler"/>
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Animator))]
public class PerksMenuHandler : MenuHandler
{
    /// <summary>
    /// Структура параметров основных элементов меню выбора улучшений
    /// </summary>
    [Serializable]
    private struct PerkVisualization
    {
        /// <summary>
        /// Указатель временного времени
        /// </summary>
        [SerializeField] private Image timedIcon;
        /// <summary>
        /// Указатель иконки перка
        /// </summary>
        [SerializeField] private Image perkIcon;
        /// <summary>
        /// Указатель названия перка
        /// </summary>
        [SerializeField] private TextMeshProUGUI name;
        /// <summary>
        /// Указатель описания перка
        /// </summary>
        [SerializeField] private TextMeshProUGUI desc;

        /// <summary>
        /// Указатель временного времени
        /// </summary>
        public Image TimedIcon => timedIcon;
        /// <summary>
        /// Указатель иконки перка
        /// </summary>
        public Image PerkIcon => perkIcon;
        /// <summary>
        /// Указатель названия перка
        /// </summary>
        public TextMeshProUGUI Name => name;
        /// <summary>
        /// Указатель описания перка
        /// </summary>
        public TextMeshProUGUI Desc => desc;
    }

    /// <summary>
    /// Основные элементы меню выбора улучшений
    /// </summary>
    [SerializeField] private PerkVisualization[] perkVisualization;
    /// <summary>
    /// Компонент <see cref="CanvasGroup"/>
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Компонент <see cref="Animator"/>
    /// </summary>
    private Animator animator;
    /// <summary>
    /// Кешируемый контроллер игрока
    /// </summary>
    private HeroController ownerHeroController;
    /// <summary>
    /// Информация о активных перках
    /// </summary>
    private PerkConfig[] perksInfo = new PerkConfig[4];
    /// <summary>
    /// Количество активных меню
    /// </summary>
    private static int activePerksMenuInstances;

    /// <summary>
    /// Инициализация основных параметров перед активацией
    /// </summary>
    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        animator = GetComponent<Animator>();
        ResetPerksInfo();
    }

    /// <summary>
    /// Активация меню
    /// </summary>
    private void OnEnable()
    {
        if (SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState == GameState.Started)
        {
            var identifier = GetComponentInParent<PlayerIdentifier>();
            if (identifier != null)
            {
                // PlayerIndex is numbered from 1, and the hero list is numbered from 0.
                var ownerPlayerIndex = (int)identifier.PlayerIndex - 1;

                ownerHeroController = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(ownerPlayerIndex);
                if (ownerHeroController != null)
                {
                    SceneSingletonBehaviour<PerksManager>.Instance.FillArrayOfSupportedPerks(ownerHeroController, ref perksInfo);

                    // This assumes perksInfo has an entry for each visualization slot after
                    // FillArrayOfSupportedPerks has run.
                    for (int i = 0; i < perkVisualization.Length; i++)
                    {
                        perkVisualization[i].Name.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perksInfo[i].NameId);
                        perkVisualization[i].Desc.text = AutoSingletonBehaviour<LocalizationManager>.Instance.Get(perksInfo[i].DescriptionId);
                        perkVisualization[i].PerkIcon.sprite = perksInfo[i].Icon;
                        perkVisualization[i].TimedIcon.gameObject.SetActive(perksInfo[i].IsTemporary);
                    }

                    // Обновляем отображение иконок
                    gameObject.ExecuteHierarchyAll<IButtonBindingsChanged>(null, (x, y) => x.OnChanged(ownerPlayerIndex));
                }
            }
            animator.Play("Animation");
            // Only the first perk menu to open pauses the game; the last one to close resumes it.
            if (activePerksMenuInstances < 1)
            {
                SceneSingletonBehaviour<GameManager>.Instance.Pause();
                SceneSingletonBehaviour<AudioManager>.Instance.PauseAllSound();
            }
            activePerksMenuInstances++;
        }
    }

    /// <summary>
    /// Деактивация меню
    /// </summary>
    private void OnDisable()
    {
        ResetPerksInfo();

        if (activePerksMenuInstances > 0)
        {
            activePerksMenuInstances--;
            // The counter is kept between 0 and 4, one for each possible player.
            activePerksMenuInstances = Mathf.Clamp(activePerksMenuInstances, 0, 4);
            if (activePerksMenuInstances == 0)
            {
                SceneSingletonBehaviour<GameManager>.Instance.Resume();
                SceneSingletonBehaviour<AudioManager>.Instance.ResumeAllSound();
            }
        }
    }

    /// <summary>
    /// Сброс параметров
    /// </summary>
    private void ResetPerksInfo()
    {
        for (int i = 0; i < perksInfo.Length; i++)
        {
            perksInfo[i] = null;
        }
        ownerHeroController = null;
    }

    /// <summary>
    /// Обработчик возвращения в меню паузы
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Pause, CloseOptions.None);
    }

    /// <summary>
    /// Обработчик принятия выбора улучшения
    /// </summary>
    /// <param name="index">Индекс выбранного улучшения</param>
    public void OnPerkSelected(int index)
    {
        // The upper bound equals perksInfo.Length, so the index must come in already smaller than
        // 4.
        index = Mathf.Clamp(index, 0, perksInfo.Length);
        SceneSingletonBehaviour<PerksManager>.Instance.UsePerk(ownerHeroController, perksInfo[index].Type, true);
        // The perk info is cleared before the close, so OnDisable works on data that is already
        // reset.
        ResetPerksInfo();
        SceneSingletonBehaviour<MenuManager>.Instance.Close(gameObject);
    }

    /// <summary>
    /// Обработчик активации меню
    /// </summary>
    public void OnMenuActivated()
    {
        canvasGroup.alpha = 1;
        // Input is blocked for one frame after the menu opens.
        canvasGroup.interactable = false;

        InvokeTools.Invoke(this, () =>
        {
            canvasGroup.interactable = true;
        }, float.Epsilon);
    }

    /// <summary>
    /// Обработчик закрытия меню
    /// </summary>
    public void OnMenuDeactivated()
    {
        canvasGroup.alpha = 0;
    }
}
