/*
 * Drives a linear kitchen tutorial where one counter, _step, running from 0 to 17, selects what
 * RefreshStep shows and which callback may advance it. Advances come from the Continue button on
 * steps 0 and 17, from public Handle methods and RecordHappyCustomer that call NextStep only on
 * their matching step, and from timers: coroutines for steps 1, 7, 10 and 11 and an Update
 * countdown for step 15. Camera cut-aways switch Cinemachine virtual cameras off and on, then
 * restore a view. Continuing from step 17 loads another scene.
 */
using System.Collections.Generic;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Unity.Cinemachine;

public class TutorialManager : MonoBehaviour
{
    [Header("UI (Overlay)")]
    [SerializeField] private TextMeshProUGUI tutorialText;
    [SerializeField] private GameObject overlayPanel;
    [SerializeField] private Button continueButton;
    
    [Header("UI (Hints)")]
    [SerializeField] private TextMeshProUGUI hintText;
    
    [Header("Spawns & Prefabs")]
    [SerializeField] private Transform customerSpawnPoint;
    [SerializeField] private GameObject tutorialCustomerPrefab;

    [Header("Cameras")]
    [SerializeField] private CinemachineVirtualCameraBase customerCamera;
    [SerializeField] private CinemachineVirtualCameraBase trashcanCamera;
    [SerializeField] private CinemachineVirtualCameraBase counterCam1;
    [SerializeField] private CinemachineVirtualCameraBase counterCam2;
    [SerializeField] private CinemachineVirtualCameraBase defaultCamera;

    [Header("Trash-Can Highlight")]
    [SerializeField] private ItemDumpster dumpster;

    /// <summary>
    /// Read once in Awake from the main camera; the cut-aways ask it which virtual camera is live.
    /// </summary>
    private CinemachineBrain _cinemachineBrain;
    /// <summary>
    /// Camera to restore after the step-1 customer shot or the trash highlight; both write it, so
    /// only the latest origin is kept.
    /// </summary>
    private CinemachineVirtualCameraBase _prevCamera;

    /// <summary>
    /// Current tutorial step, 0 to 17; only NextStep changes it, always by one.
    /// </summary>
    private int  _step = 0;
    /// <summary>
    /// True only while the step-15 trash shot is showing; Update counts _trashTimer down only then.
    /// </summary>
    private bool _inTrashHighlight = false;
    private float _trashTimer = 0f;

    [Header("Tutorial Recipes")]
    [SerializeField] private List<Recipe> tutorialRecipes;

    public static TutorialManager Instance { get; private set; }
    /// <summary>
    /// Returns the inspector-assigned list itself, not a copy, whatever the step.
    /// </summary>
    public List<Recipe> GetRecipesForCurrentDay()
    {
        return tutorialRecipes;
    }
    
    private void Awake()
    {
        // Keeps the first instance; a later duplicate destroys its own GameObject and returns
        // before reading the camera, so Instance never points at it.
        if (Instance == null)
            Instance = this;
        else
        {
            Destroy(gameObject);
            return;
        }

        // Needs a main camera carrying a CinemachineBrain, since every cut-away reads its active
        // virtual camera.
        _cinemachineBrain = Camera.main.GetComponent<CinemachineBrain>();
    }

    private void Start()
    {
        continueButton.onClick.AddListener(OnContinue);
        // Shows step 0's welcome overlay at start.
        RefreshStep();
    }

    private void Update()
    {
        if (_inTrashHighlight)
        {
            // For example, with _trashTimer at 3 and 60 frames per second, about 180 frames pass
            // before it reaches zero; then the highlight ends and the step moves from 15 to 16.
            _trashTimer -= Time.deltaTime;
            if (_trashTimer <= 0f)
            {
                EndTrashHighlight();
                NextStep();
            }
        }
    }

    private void RefreshStep()
    {
        // The full-screen overlay and its Continue button appear only on the first and last steps;
        // steps 1 to 16 use the hint text instead.
        bool showOverlay = (_step == 0 || _step == 17);
        overlayPanel.SetActive(showOverlay);
        continueButton.gameObject.SetActive(showOverlay);
        tutorialText.gameObject.SetActive(showOverlay);
        hintText.gameObject.SetActive(_step >= 1 && _step <= 16);

        if (_step == 17)
        {
            // Re-enables Continue, which OnContinue disabled when it was pressed on step 0.
            continueButton.interactable = true;
        }

        switch (_step)
        {
            case 0:
                tutorialText.text =
                    "Welcome to your kitchen!\n\n" +
                    "Each day, you'll serve 3 customers with different dietary needs.\n" +
                    "Days get harder, but you'll unlock new recipes and get store discounts.\n\n" +
                    "Let’s learn the basics!";
                break;
            case 1:
                // Step 1 sets its hint inside the coroutine, which also spawns the customer and
                // advances to step 2 after 5 seconds.
                StartCoroutine(HandleStep1());
                break;
            case 2:
                hintText.text =
                    "Tap the recipe book or the red recipe book button in the top right to see what to make.";
                break;
            case 3:
                hintText.text =
                    "Tap outside the recipe book to close it.";
                break;
            case 4:
                hintText.text =
                    "Use the arrows to look around.";
                break;
            case 5:
                hintText.text =
                    "Hold on the apple to inspect its info.";
                break;
            case 6:
                hintText.text =
                    "Tap the apple to pick it up.";
                break;
            case 7:
                hintText.text =
                    "You can hold 2 ingredients in your hand at once.\n\nYou can also tap the blue info button in the top right to toggle a highlight on all interactable items.";
                // Step 7 waits for no player action: the coroutine moves to step 8 after 7
                // seconds.
                StartCoroutine(HandleStep7());
                break;
            case 8:
                hintText.text =
                    "Tap again to pick up a second apple.";
                break;
            case 9:
                hintText.text =
                    "Put the apples on the cutting board and tap again to slice them.";
                break;
            case 10:
                hintText.text =
                    "You can store your items in this counter!";
                // Steps 10 and 11 each show one counter for 3 seconds and then advance by
                // themselves.
                StartCoroutine(HandleCounterCam(1));
                break;
            case 11:
                hintText.text =
                    "You can also use this counter to store items!";
                StartCoroutine(HandleCounterCam(2));
                break;
            case 12:
                hintText.text =
                    "Slice the second apple.";
                break;
            case 13:
                hintText.text =
                    "Put sliced apples in the pot.";
                break;
            case 14:
                hintText.text =
                    "Tap the pot to craft!";
                break;
            case 15:
                hintText.text =
                    "You can discard the item in the trash bin if you make a mistake.";
                break;
            case 16:
                hintText.text =
                    "Tap the customer to serve them.";
                break;
            case 17:
                tutorialText.text =
                    "All set! Ready to start Day 1?";
                break;
        }
    }

    private IEnumerator HandleStep1()
    {
        if (_step != 1) yield break;
        
        var go = Instantiate(tutorialCustomerPrefab, customerSpawnPoint.position, customerSpawnPoint.rotation);
        var tc = go.GetComponent<TutorialCustomer>();
        // The spawned customer gets a soft-food need and a reference to this manager.
        tc.dietaryNeeds   = DietaryProfile.BabySoftFood;
        tc.tutorialManager = this;

        // Remembers the live virtual camera, switches it off and turns on the customer camera for
        // 5 seconds, then switches the customer camera off and the remembered one back on.
        _prevCamera = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (_prevCamera != null) _prevCamera.gameObject.SetActive(false);
        customerCamera.gameObject.SetActive(true);
        hintText.text = "A customer has arrived… let’s see what they need.";
        yield return new WaitForSeconds(5f);
        customerCamera.gameObject.SetActive(false);
        if (_prevCamera != null)
            _prevCamera.gameObject.SetActive(true);

        NextStep();
    }

    private IEnumerator HandleStep7()
    { 
        if (_step != 7) yield break;
        yield return new WaitForSeconds(7f);
        NextStep();
    }

    private IEnumerator HandleCounterCam(int counterNumber)
    {
        // This cut-away does not store the camera it switches off; afterwards it turns on
        // defaultCamera when one is assigned.
        var activeVcam = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (activeVcam != null)
            activeVcam.gameObject.SetActive(false);
        
        // Any counterNumber other than 1 selects counterCam2.
        if (counterNumber == 1) counterCam1.gameObject.SetActive(true);
        else counterCam2.gameObject.SetActive(true);

        yield return new WaitForSeconds(3f);
        
        if (counterNumber == 1) counterCam1.gameObject.SetActive(false);
        else counterCam2.gameObject.SetActive(false);
        
        if (defaultCamera != null) defaultCamera.gameObject.SetActive(true);
        
        NextStep();
    }

    public void NextStep()
    {
        _step++;
        // Reaching 15 starts the trash highlight before RefreshStep shows step 15's hint; Update
        // later ends it and advances to 16.
        if (_step == 15)
        { 
            BeginTrashHighlight();
        }
        RefreshStep();
    }

    private void OnContinue()
    {
        // Disabled on each press so repeated taps cannot skip ahead; RefreshStep turns it back on
        // at step 17.
        continueButton.interactable = false;
        if (_step == 0)
        {
            NextStep();
        }
        else if (_step == 17)
        {
            // Leaves the tutorial by loading the scene named here.
            SceneManager.LoadScene("jallera");
        }
    }

    /// <summary>
    /// Each Handle method is a gameplay callback that advances only on the step waiting for it and
    /// does nothing on any other step.
    /// </summary>
    public void HandleRecipeBookOpen()
    {
        if (_step == 2) NextStep();
    }
    
    public void HandleRecipeBookClose()
    {
        if (_step == 3) NextStep();
    }
    
    public void HandleArrowPressed()
    {
        if (_step == 4) NextStep();
    }
    
    public void HandleShowInfo()
    {
        if (_step == 5) NextStep();
    }

    public void HandlePickup()
    {
        Debug.Log($"HandlePickup called at step {_step}");
        // Pickups are awaited on three steps: 6, 8 and 13.
        if (_step == 6 || _step == 8 || _step == 13) NextStep();
    }

    public void HandleCrafting()
    {
        // Crafting is awaited on three steps: 9, 12 and 14.
        if (_step == 9 || _step == 12 || _step == 14) NextStep();
    }

    void BeginTrashHighlight()
    {
        // Switch to the trash-bin camera
        _prevCamera = _cinemachineBrain.ActiveVirtualCamera as CinemachineVirtualCameraBase;
        if (_prevCamera != null)
            _prevCamera.gameObject.SetActive(false);
        trashcanCamera.gameObject.SetActive(true);

        // Enable its highlight outline
        dumpster.ShowInfo();

        // Arms the 3-second countdown that Update checks each frame.
        _inTrashHighlight = true;
        _trashTimer = 3f;
    }

    void EndTrashHighlight()
    {
        // Undoes BeginTrashHighlight: outline off, trash camera off, saved camera back on, then
        // the countdown stops.
        dumpster.HideInfo();
        trashcanCamera.gameObject.SetActive(false);
        if (_prevCamera != null)
            _prevCamera.gameObject.SetActive(true);
        _inTrashHighlight = false;
    }
    public void RecordHappyCustomer()
    {
        // Moves from the serving step 16 to the final overlay step 17.
        if (_step == 16) NextStep(); 
    }

}
