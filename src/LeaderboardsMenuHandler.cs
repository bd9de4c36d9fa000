/*
 * Shows a paged leaderboard for one game mode and one filter, reusing a fixed pool of row objects.
 * OnMenuActivated builds the pool once and starts a forced load. The mode and filter buttons and
 * the scroll listener all go through StartUpdateContent, which picks the page start and the scroll
 * position to land on, then runs CoUpdatedContent. That coroutine fetches the player's own rank,
 * first uploading a higher local hiscore. It then requests one page of ranks, fills and highlights
 * the rows, and hides unused ones. While it runs, menu input is blocked, a loading indicator
 * shows, and the stored coroutine handle makes further requests be ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu <see cref="LeaderboardsMenuHandler"/>
/// </summary>
public sealed class LeaderboardsMenuHandler : MenuHandler
{
    /// <summary>
    /// Ranks filter
    /// </summary>
    private enum FilterType
    {
        Overall,    // все
        Friends,    // друзья
        MyScore     // мой счет
    }
    /// <summary>
    /// Поставляемый из компонетов префаб линии в таблице лидеров
    /// </summary>
    [SerializeField] private RankLineBase evenRankLinePrefab;
    /// <summary>
    /// Поставляемый из компонетов префаб линии в таблице лидеров
    /// </summary>
    [SerializeField] private RankLineBase oddRankLinePrefab;
    /// <summary>
    /// Размер запрашиваемого диапазона
    /// </summary>
    [SerializeField] private uint rankRequestLength = 50;
    /// <summary>
    /// Предыдущий кадр прокрутки
    /// </summary>
    private const float prevFramePosition = 0.99999f;
    /// <summary>
    /// Следующий кадр прокрутки
    /// </summary>
    private const float nextFramePosition = 0.00001f;
    /// <summary>
    /// Объект, основанный на компоненте <see cref="ScrollRect"/>
    /// </summary>
    private ScrollRect scrollRect;
    /// <summary>
    /// Массив доступных линий
    /// </summary>
    private RankLineBase[] rankLines;
    /// <summary>
    /// Общее количество доступных данных рейтинга
    /// </summary>
    private uint totalRanks;
    /// <summary>
    /// Рейтинг собственного игрока
    /// </summary>
    private IRank ownRank;
    /// <summary>
    /// Активная корутина для исполнения формирования данных
    /// </summary>
    private Coroutine updateContentCoroutine;
    /// <summary>
    /// Текущий тип игры
    /// </summary>
    private ModeType modeType;
    /// <summary>
    /// Текущий тип фильтра
    /// </summary>
    private FilterType filterType;
    /// <summary>
    /// Текущий индекс, от которого браться рейтинги
    /// </summary>
    private uint rankIndexToRequest;
    /// <summary>
    /// Поставляемый из компонентов <see cref="CanvasGroup"/>
    /// </summary>
    private CanvasGroup canvasGroup;
    /// <summary>
    /// Индикатор загрузки
    /// </summary>
    [SerializeField] private GameObject loading;

    /// <summary>
    /// Количество видимых линий
    /// </summary>
    private int VisibleLines => (int)(scrollRect.viewport.rect.height / ((RectTransform)evenRankLinePrefab.transform).rect.height);

    /// <summary>
    /// ChildNavigation components found under this menu on first activation; SetActiveGui pauses
    /// them while a page loads and resumes them afterwards.
    /// </summary>
    private ChildNavigation[] childNavigations;

    /// <summary>
    /// Запуск обновления содержимого
    /// </summary>
    /// <param name="modeType"></param>
    /// <param name="filterType"></param>
    /// <param name="rankIndexToRequest"></param>
    /// <param name="forceUpdate"></param>
    private void StartUpdateContent(ModeType modeType, FilterType filterType, int rankIndexToRequest = -1, bool forceUpdate = false)
    {
        // Only one load runs at a time: a request that arrives while CoUpdatedContent runs is
        // dropped, not queued, and this includes scroll-triggered paging.
        if (updateContentCoroutine != null)
        {
            return;
        }

        // The forced load from OnMenuActivated skips these checks; other requests stop with a
        // popup and an emptied table when offline or signed out.
        if (!forceUpdate)
        {
            if (!NetworkServicesManager.Instance.NetworkService.IsNetworkAvailable)
            {
                PopupTools.Show(PopupType.ErrorConnection);
                Clear();
                return;
            }
            if (!NetworkServicesManager.Instance.AccountService.IsSignedIn)
            {
                PopupTools.Show(PopupType.ErrorAccount);
                Clear();
                return;
            }
        }

        // A load starts only when forced, when mode or filter differ from the current ones, or
        // when a page index other than the default -1 is given and differs from the current page
        // start.
        if (forceUpdate ||
            this.modeType != modeType ||
            this.filterType != filterType ||
            (rankIndexToRequest >= 0 && rankIndexToRequest != this.rankIndexToRequest))
        {
            StopUpdateContent();

            float scrollFramePosition = prevFramePosition;

            // The own rank belongs to one mode, so it is dropped on a mode change and the
            // coroutine refetches it; a filter change alone keeps it.
            if (this.modeType != modeType || forceUpdate)
            {
                ownRank = null;
            }
            
            if ((this.modeType != modeType || this.filterType != filterType) || forceUpdate)
            {
                this.modeType = modeType;
                this.filterType = filterType;

                if (this.filterType == FilterType.MyScore && ownRank != null)
                {
                    // The page start is the own rank's zero-based position rounded down to a
                    // multiple of the page length: with rank 137 and length 50, (136 / 50) * 50 =
                    // 100.
                    this.rankIndexToRequest = ((ownRank.Rank - 1) / rankRequestLength) * rankRequestLength;
                    // Normalized position 1 is the top, and the scrollable span is the page length
                    // minus the visible rows. For rank 137, start 100, length 50 and 10 visible
                    // rows this gives 0.99999 - 36 / 40 ≈ 0.1.
                    scrollFramePosition = prevFramePosition - ((ownRank.Rank - 1 - this.rankIndexToRequest) / (rankRequestLength - (float)VisibleLines));
                }
                else
                {
                    // Other filters, and MyScore before the own rank is known, start at the first
                    // page; CoUpdatedContent recomputes the MyScore page once the own rank
                    // arrives.
                    this.rankIndexToRequest = 0;
                    scrollFramePosition = prevFramePosition;
                }
            }
            else if (rankIndexToRequest >= 0)
            {
                // Paging forward lands at the top of the new page and paging back at the bottom,
                // so the rows shared with the previous page stay where they were on screen.
                scrollFramePosition = rankIndexToRequest > this.rankIndexToRequest ? prevFramePosition : nextFramePosition;
                this.rankIndexToRequest = (uint)rankIndexToRequest;
            }

            updateContentCoroutine =  StartCoroutine(CoUpdatedContent(scrollFramePosition));
        }
    }

    /// <summary>
    /// Остановка обновления содержимого
    /// </summary>
    private void StopUpdateContent()
    {
        if (updateContentCoroutine != null)
        {
            StopCoroutine(updateContentCoroutine);
            updateContentCoroutine = null;
        }
    }

    /// <summary>
    /// Формирование данных на основе запроса
    /// </summary>
    private IEnumerator CoUpdatedContent(float newScrollPosition)
    {
        // Input is blocked and the loading indicator shown for the whole fetch; both are restored
        // at the end of the coroutine.
        SetActiveGui(false);

        // Assumed online until the own-rank callback or OnNetworkStateChanged says otherwise; when
        // false, the page request below is skipped and all rows end up hidden.
        hasNetwork = true;

        var account = NetworkServicesManager.Instance.AccountService.Account;

        if (ownRank == null)
        {
            NetworkServicesManager.Instance.RankingService.RequestOwnRank((int)modeType, value =>
            {
                // A missing answer or a rank of 0 becomes a placeholder with rank 1 and zero score
                // for the current account. It also marks the network as unavailable, so no upload
                // or page request follows.
                if (value == null || value.Rank == 0)
                {
                    ownRank = new DefaultRank(account, 1, 0);
                    hasNetwork = false;
                    return;
                }

                // A rank without an account name keeps its rank, score and data but is rebuilt
                // around the current account, so its row can show a name.
                if (value.Account == null || string.IsNullOrEmpty(value.Account.Name))
                {
                    ownRank = new DefaultRank(account, value.Rank, value.Scores, value.Data);
                    return;
                }

                ownRank = value;                
            });
            // The callback may fire later, so the coroutine resumes only once a rank is stored;
            // ownRank was null on entry, so this cannot pass early.
            yield return new WaitUntil(() => ownRank != null);

            // If the locally saved hiscore for this mode beats the server score, it is sent with
            // the saved wave count. The coroutine then waits for the send to finish, whatever its
            // result, before requesting the page.
            var hiscore = SaveTools.GetInt(SaveTools.HiscoreToPrefsKey(this.modeType), 0);
            if (hiscore > ownRank.Scores && hasNetwork)
            {
                var sendRankFinished = false;
                var waves = SaveTools.GetInt(SaveTools.WavesToPrefsKey(this.modeType), 0);
                NetworkServicesManager.Instance.SendRank(this.modeType, hiscore, waves, result => { sendRankFinished = true; });
                yield return new WaitUntil(() => sendRankFinished);
            }

            // MyScore needs the own rank to pick its page, so the page start and scroll target are
            // recomputed here with the same formulas as in StartUpdateContent.
            if (filterType == FilterType.MyScore)
            {
                rankIndexToRequest = ((ownRank.Rank - 1) / rankRequestLength) * rankRequestLength;
                newScrollPosition = prevFramePosition - ((ownRank.Rank - 1 - rankIndexToRequest) / (rankRequestLength - (float)VisibleLines));
            }
        }

        bool requestRanksFinished = false;
        IEnumerable<IRank> ranks = null;

        if (hasNetwork)
        {
            // Overall and MyScore both read the global table; only Friends uses the friends table.
            // Each callback stores the page and the total count that paging checks against.
            if (filterType == FilterType.Overall)
            {
                NetworkServicesManager.Instance.RankingService.RequestGlobalRanks((int)modeType, rankIndexToRequest, rankRequestLength,
                    (IEnumerable<IRank> requested, uint total) =>
                    {
                        ranks = requested;
                        totalRanks = total;
                        requestRanksFinished = true;
                    });
            }
            else if (filterType == FilterType.Friends)
            {
                NetworkServicesManager.Instance.RankingService.RequestFriendRanks((int)modeType, rankIndexToRequest, rankRequestLength,
                    (IEnumerable<IRank> requested, uint total) =>
                    {
                        ranks = requested;
                        totalRanks = total;
                        requestRanksFinished = true;
                    });
            }
            else
            {
                NetworkServicesManager.Instance.RankingService.RequestGlobalRanks((int)modeType, rankIndexToRequest, rankRequestLength,
                    (IEnumerable<IRank> requested, uint total) =>
                    {
                        ranks = requested;
                        totalRanks = total;
                        requestRanksFinished = true;
                    });
            }
            yield return new WaitUntil(() => requestRanksFinished);
        }

        int index = 0;
        if (ranks != null)
        {
            foreach (var rank in ranks)
            {
                // A row whose rank equals the own rank, per IRank's Equals, is tinted yellow;
                // other rows are white.
                bool isOwn = rank.Equals(ownRank);

                rankLines[index].gameObject.SetActive(true);
                rankLines[index].Rank = rank.Rank;
                rankLines[index].UserName = rank.Account.Name;
                rankLines[index].Scores = rank.Scores;

                rankLines[index].RankColor = isOwn ? Color.yellow : Color.white;
                rankLines[index].UserNameColor = isOwn ? Color.yellow : Color.white;
                rankLines[index].ScoresColor = isOwn ? Color.yellow : Color.white;

                Sprite icon = null;

                // Rank data is read as a badge id. If it can't be converted or the lookup throws,
                // the exception is swallowed and the row gets a transparent badge.
                if (rank.Data != null)
                {
                    try
                    {
                        int iconId = System.Convert.ToInt32(rank.Data);
                        icon = badges.GetIcon(iconId);
                    }
                    catch
                    {
                    }
                }

                if (icon != null)
                {

                    rankLines[index].BadgeColor = Color.white;
                    rankLines[index].Badge = icon;

                }
                else
                {
                    rankLines[index].BadgeColor = new Color(0, 0, 0, 0);
                }

                index++;
            }
        }

        // Rows past the last received rank are made transparent and deactivated, so a short page
        // or a skipped request leaves no stale entries.
        if (index < rankLines.Length)
        {
            for (int i = index; i < rankLines.Length; i++)
            {
                rankLines[i].RankColor = new Color(0, 0, 0, 0);
                rankLines[i].UserNameColor = new Color(0, 0, 0, 0);
                rankLines[i].ScoresColor = new Color(0, 0, 0, 0);
                rankLines[i].BadgeColor = new Color(0, 0, 0, 0);
                rankLines[i].gameObject.SetActive(false);
            }
        }

        // The layout is rebuilt first so the content height reflects the rows just shown or hidden
        // before the normalized position is set.
        Canvas.ForceUpdateCanvases();
        // The clamp to [0.00001, 0.99999] keeps this position from counting as an edge, because
        // OnScrollvalueChanged only reacts to values strictly beyond those bounds.
        scrollRect.verticalNormalizedPosition = Mathf.Clamp(newScrollPosition, nextFramePosition, prevFramePosition);

        // This real-time pause ignores timeScale. During it the handle is still set, so scroll
        // events still reach StartUpdateContent but are dropped.
        yield return new WaitForSecondsRealtime(0.2f);

        updateContentCoroutine = null;

        SetActiveGui(true);
        
        yield break;
    }

    /// <summary>
    /// Обработчик изменения состояния прокрутки
    /// </summary>
    /// <param name="value">Коордиинаты прокрутки</param>
    private void OnScrollvalueChanged(Vector2 value)
    {
        // Scrolling past the top loads the previous page and past the bottom loads the next one;
        // each new page overlaps the old one by VisibleLines rows.
        if (value.y > prevFramePosition)
        {
            if (rankIndexToRequest > 0)
            {
                // For start 100, length 50 and 10 visible rows, the new start is 100 - 50 + 10 =
                // 60, so old rows 100–109 sit at the bottom of the new page. Max keeps the start
                // from going below 0.
                StartUpdateContent(modeType, filterType, Mathf.Max((int)(rankIndexToRequest - rankRequestLength) + VisibleLines, 0));
            }
        }
        else if (value.y < nextFramePosition)
        {
            if (rankIndexToRequest + rankRequestLength < totalRanks)
            {
                // From start 0, the next start is 0 + 50 - 10 = 40, which puts old rows 40–49 at
                // the top; Min caps it at the last valid index. The check above stops paging once
                // the page already reaches the total.
                StartUpdateContent(modeType, filterType, Mathf.Min((int)(rankIndexToRequest + rankRequestLength) - VisibleLines, (int)totalRanks - 1));
            }
        }
    }

    /// <summary>
    /// Обработчик изменения состояния активности интерфейса
    /// </summary>
    /// <param name="active"></param>
    private void SetActiveGui(bool active)
    {
        canvasGroup.interactable = active;
        canvasGroup.blocksRaycasts = active;

        if (active)
        {
            for (int i = 0; i < childNavigations.Length; i++)
            {
                childNavigations[i].Resume();
            }
        }
        else
        {
            for (int i = 0; i < childNavigations.Length; i++)
            {
                childNavigations[i].Pause();
            }
        }

        loading.SetActive(!active);
    }

    /// <summary>
    /// Обработчик очистки линий
    /// </summary>
    private void Clear()
    {
        for (int i = 0; i < rankLines.Length; i++)
        {
            rankLines[i].RankColor = new Color(0, 0, 0, 0);
            rankLines[i].UserNameColor = new Color(0, 0, 0, 0);
            rankLines[i].ScoresColor = new Color(0, 0, 0, 0);
            rankLines[i].BadgeColor = new Color(0, 0, 0, 0);
            rankLines[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Коллекция иконок достижений
    /// </summary>
    [SerializeField] private BadgeIconSettings badges;

    /// <summary>
    /// Состояние для обозначения наличия сети
    /// </summary>
    private bool hasNetwork { get; set; }

    /// <summary>
    /// Subscribed only while the menu is active; a false value makes a running CoUpdatedContent
    /// skip its upload or page request if it has not reached them yet.
    /// </summary>
    private void OnNetworkStateChanged(bool state)
    {
        hasNetwork = state;
    }

    /// <summary>
    /// Обработка активации страницы таблицы лидеров
    /// </summary>
    public void OnMenuActivated()
    {
        // Setup runs on first activation only: the pool holds exactly rankRequestLength rows, one
        // per rank of a page, alternating the even and odd prefabs.
        if (scrollRect == null)
        {
            scrollRect = GetComponentInChildren<ScrollRect>();

            rankLines = new RankLineBase[rankRequestLength];

            for (int i = 0; i < rankRequestLength; i++)
            {
                // Rows are parented to the scroll content without keeping their world position, so
                // the content's layout places them.
                rankLines[i] = Instantiate(i % 2 == 0 ? evenRankLinePrefab : oddRankLinePrefab, scrollRect.content, false);
            }
        }

        var visibleLines = VisibleLines;
        for (int i = 0; i < rankRequestLength; i++)
        {
            // Until data arrives, only as many blank rows as fit in the viewport are shown, with
            // transparent rank, score and badge.
            rankLines[i].gameObject.SetActive(i < visibleLines);
            rankLines[i].UserName = "";
            rankLines[i].RankColor = new Color(0, 0, 0, 0);
            rankLines[i].UserNameColor = Color.white;
            rankLines[i].ScoresColor = new Color(0, 0, 0, 0);
            rankLines[i].BadgeColor = new Color(0, 0, 0, 0);
        }

        // Added on each activation and removed in OnMenuDeactivated; the two must stay paired or
        // handlers would stack.
        scrollRect.onValueChanged.AddListener(OnScrollvalueChanged);

        if (canvasGroup == null)
        {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        if (childNavigations == null)
        {
            childNavigations = GetComponentsInChildren<ChildNavigation>();
        }

        // Each opening starts from the Survival overall table at its first page. Forcing skips the
        // network and sign-in checks and drops any cached own rank.
        StartUpdateContent(ModeType.Survival, FilterType.Overall, -1, true);

        NetworkServicesManager.Instance.NetworkService.OnNetworkStateChanged += OnNetworkStateChanged;
    }

    /// <summary>
    /// Обработка деактивации страницы таблицы лидеров
    /// </summary>
    public void OnMenuDeactivated()
    {
        // Stopping the coroutine leaves the rows as last filled; the next activation resets them.
        scrollRect.onValueChanged.RemoveListener(OnScrollvalueChanged);
        StopUpdateContent();

        NetworkServicesManager.Instance.NetworkService.OnNetworkStateChanged -= OnNetworkStateChanged;
    }

    /// <summary>
    /// Закрыть страницу таблицы лидеров
    /// </summary>
    public void OnBack()
    {
        ShowMenu(MenuType.Main, CloseOptions.HideAll);
    }

    /// <summary>
    /// Переключение таблицы лидеров в режим суривавл
    /// </summary>
    public void OnSurvival()
    {
        StartUpdateContent(ModeType.Survival, filterType);
    }

    /// <summary>
    /// Переключение таблицы лидеров в режим башни
    /// </summary>
    public void OnTd()
    {
        StartUpdateContent(ModeType.Td, filterType);
    }

    /// <summary>
    /// Переключение таблицы лидеров в режим кооперативный
    /// </summary>
    public void OnCoop()
    {
        StartUpdateContent(ModeType.Coop, filterType);
    }

    /// <summary>
    /// Обработка нажатия на фильтр "Все"
    /// </summary>
    public void OnOverall()
    {
        StartUpdateContent(modeType, FilterType.Overall);
    }

    /// <summary>
    /// Обработка нажатия на фильтр "Друзья"
    /// </summary>
    public void OnFriends()
    {
        StartUpdateContent(modeType, FilterType.Friends);
    }

    /// <summary>
    /// Обработка нажатия на фильтр "Мои результаты"
    /// </summary>
    public void OnMyScore()
    {
        StartUpdateContent(modeType, FilterType.MyScore);
    }

    /// <summary>
    /// Прокрутка для ПК
    /// </summary>
    /// <param name="value">Величина сдвига курсора</param>
    public void OnAxis(float value)
    {
        // Clamped to the full 0–1 range, so unlike CoUpdatedContent this can reach the edges that
        // OnScrollvalueChanged treats as page boundaries.
        var position = scrollRect.verticalNormalizedPosition + value;
        position = Mathf.Clamp01(position);
        scrollRect.verticalNormalizedPosition = position;
    }
}
