/*
 * Runs one in-game day. It loads the save or creates a day-1 save, spawns customers one at a time,
 * and once a set number have left it unlocks the day's recipes, saves, and shows the end-day panel
 * (days 1–4) or the end-game panel (day 5). Customer reads the static Instance for the day number
 * and calls RecordHappyCustomer on success. Update advances the queue when the current customer
 * reference becomes null after Unity destroys it. Both buttons increment the day, save, and load a
 * scene.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DayManager : MonoBehaviour
{
    /// <summary>
    /// Static access for Customer, which reads CurrentDay while choosing a personality.
    /// </summary>
    public static DayManager Instance { get; private set; }
    /// <summary>
    /// Reads the loaded save, so it is valid only after Awake.
    /// </summary>
    public int CurrentDay => _gameData.currentDay;

    [Header("References (assign in inspector)")]
    public RecipeUnlocker recipeUnlocker;
    [SerializeField] private GameObject customerPrefab;
    [SerializeField] private Transform  spawnPoint;
    [SerializeField] private Button nextDayButton;
    [SerializeField] private Button saveQuitButton;

    [Header("Day Settings")]
    [SerializeField] private int customersPerDay = 5;

    [Header("End Day UI")]
    [SerializeField] private TextMeshProUGUI endDayText;
    [SerializeField] private GameObject endDayPanel;
    
    [Header("End Game UI")]
    [SerializeField] private GameObject endGamePanel;
    [SerializeField] private TextMeshProUGUI endGameText;

    [Header("Localization (assign)")]
    [SerializeField] private LocalizationData _locData;
    LocalizationData.Language _currentLanguage;
    private GameData _gameData;

    /// <summary>
    /// Counts customers that have left, not those spawned.
    /// </summary>
    private int _spawnedCount;
    private GameObject _currentCustomer;
    private bool  _dayOver;
    
    private int _happyCustomersToday = 0;


    void Awake()
    {
        if(Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        // A null result is treated as no save yet.
        _gameData = SaveSystem.LoadGame();

        if(_gameData == null)
        {
            _gameData = new GameData { currentDay = 1 };


            // Requires recipeUnlocker to be assigned, since a fresh save is seeded with day 1's
            // recipes.
            foreach(var r in recipeUnlocker.GetRecipesForDay(1))
                _gameData.unlockedRecipeNames.Add(r.name);

            SaveSystem.SaveGame(_gameData);
        }

    }

    void Start()
    {
        // wire up our buttons
        nextDayButton.onClick.AddListener(OnNextDayClicked);
        saveQuitButton.onClick.AddListener(OnSaveQuitClicked);

        // hide end-day panel until ready
        
        endDayPanel.SetActive(false);

        // Resets per-day count; the all-time total lives in the save.
        _happyCustomersToday = 0;
        
        // kick off first customer
        SpawnNextCustomer();
    }

    void Update()
    {
        // once current customer leaves, spawn the next or end the day
        if(!_dayOver && _currentCustomer == null)
        {
            // With 5 per day, departures raise this to 1–4 and spawn again; the fifth departure
            // reaches 5 and ends the day, giving 5 customers including the one from Start.
            _spawnedCount++;
            if(_spawnedCount < customersPerDay)
                SpawnNextCustomer();
            else
                FinishDay();
        }
    }

    private void SpawnNextCustomer()
    {
        var clone = Instantiate(customerPrefab, spawnPoint.position, spawnPoint.rotation);
        
        var cust = clone.GetComponent<Customer>();
        cust.dayManager = this;
        _currentCustomer = clone;
    }
    
    public void RecordHappyCustomer()
    {
        _happyCustomersToday++;
        // Saved at once, so the total survives even if the day is not finished.
        _gameData.totalHappyCustomers++;
 
        Debug.Log($"Happy today: {_happyCustomersToday} | Total all-time: {_gameData.totalHappyCustomers}");
 
        SaveSystem.SaveGame(_gameData);
    }

    void FinishDay()
    {
        // Set first so Update stops spawning or calling FinishDay again.
        _dayOver = true;
        
        // Both lists are checked before adding, so repeated days add no duplicates.
        foreach(var r in recipeUnlocker.GetRecipesForDay(_gameData.currentDay))
        {
            if(!_gameData.unlockedRecipeNames.Contains(r.name))
                _gameData.unlockedRecipeNames.Add(r.name);

            if(!_gameData.allTimeUnlockedRecipeNames.Contains(r.name))
                _gameData.allTimeUnlockedRecipeNames.Add(r.name);
        }

        
        SaveSystem.SaveGame(_gameData);

        // Days above 5 show neither panel.
        if(_gameData.currentDay < 5)
        {
            if (_dayOver)
            {
                // The localized template receives the day, today's happy count and the all-time
                // total as arguments 0, 1 and 2.
                endDayText.text = string.Format(_locData.Get("day_end_message", _currentLanguage), _gameData.currentDay, _happyCustomersToday, _gameData.totalHappyCustomers);
                endDayPanel.SetActive(true);
                // Forces the canvas, text mesh and layout to rebuild now, so the panel is sized to
                // the new text this frame.
                Canvas.ForceUpdateCanvases();
                endDayText.ForceMeshUpdate();
                LayoutRebuilder.ForceRebuildLayoutImmediate(endDayText.rectTransform);
            }   
        }

        if (_gameData.currentDay == 5)
        {
            endGameText.text = _locData.Get("game_end_message",_currentLanguage);
            endGamePanel.SetActive(true);
            Canvas.ForceUpdateCanvases();
            endGameText.ForceMeshUpdate();
            LayoutRebuilder.ForceRebuildLayoutImmediate(endGameText.rectTransform);
        }
        
    }

    void OnNextDayClicked()
    {
        // Recipes were saved in FinishDay; this save adds the day increment before the scene
        // reloads.
        _gameData.currentDay++;
        SaveSystem.SaveGame(_gameData);            // snapshot day increment and recipes
        SceneManager.LoadScene("jallera");
    }

    void OnSaveQuitClicked()
    {
        // Quitting also moves to the next day, so resuming starts after the finished day.
        _gameData.currentDay++;
        Debug.Log(_gameData.currentDay);// queue up day+1
        SaveSystem.SaveGame(_gameData);
        SceneManager.LoadScene("MainMenu");
    }
    
    DietaryProfile PickRandomProfile()
    {
        var vals = new[]
        {
            DietaryProfile.None,
            DietaryProfile.LactoseIntolerant,
            DietaryProfile.GlutenFree,
            DietaryProfile.NutAllergy,
            DietaryProfile.Vegetarian,
            DietaryProfile.Vegan,
            DietaryProfile.Diabetic,
            DietaryProfile.LactoseIntolerant | DietaryProfile.GlutenFree,
            DietaryProfile.NutAllergy | DietaryProfile.Vegan,
        };
        return vals[UnityEngine.Random.Range(0, vals.Length)];
    }
    /// <summary>
    /// Follows the loaded save's day.
    /// </summary>
    public List<Recipe> GetRecipesForCurrentDay()
    {
        // this is per-DayManager, matches CurrentDay' internal value
        return recipeUnlocker.GetRecipesForDay(_gameData.currentDay);
    }
}
