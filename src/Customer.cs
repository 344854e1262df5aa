/*
 * Runs one customer from arrival to exit. It picks a personality of dialogue and dietary flags,
 * weighted by the current day, then walks to a child point of a tagged order zone and turns to
 * fixed angles before speaking. Update is a small state machine over the _walking, _rotating and
 * _departing flags: walk to the destination, turn, and talk; on departure, turn toward the exit,
 * walk, and destroy itself there. Interact checks the held food with MealValidator. A match, or a
 * second miss, disables the collider and starts a three-second coroutine, after which
 * PrepareDeparture switches the flags onto the exit path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Interact reports through wasDestroyed whether this customer is finished: true on an accepted
/// meal or the second rejection, false otherwise, even though the object lives on until it reaches
/// the exit.
/// </summary>
public class Customer : MonoBehaviour, IInteractable, ITooltip
{
    [Header("Dietary Needs")]
    public Personality personality;

    /// <summary>
    /// Interact wraps each message in a one-element list for DialogueManager.Show: firstTry after
    /// the first rejected meal, secondTry when the second rejection sends the customer away, happy
    /// on acceptance.
    /// </summary>
    [Header("Reactions")]
    [TextArea] public string firstTryMessage = "This doesn't meet my needs!";
    [TextArea] public string secondTryMessage = "I'm leaving!";
    [TextArea] public string happyMessage = "Thank you! This is perfect!";

    [Header("Nav & Movement")]
    [SerializeField] private float walkSpeed = 2f;
    /// <summary>
    /// Start takes the first object with this tag and needs a child named DestinationPoint under
    /// it; if either is missing the customer never starts walking.
    /// </summary>
    [SerializeField] private string orderZoneTag = "OrderZone";
    [Header("Final Orientation")]
    [Tooltip("Euler angles the customer should face when arriving")] [SerializeField]
    private Vector3 finalEulerAngles = Vector3.zero;
    /// <summary>
    /// Degrees per second, shared by the turn while walking and both arrival and departure turns;
    /// at 120 and 60 frames per second each frame turns at most 2 degrees.
    /// </summary>
    [SerializeField] private float rotationSpeed = 120f;

    /// <summary>
    /// Assigned by DayManager right after instantiation; Interact calls it null-conditionally, so a
    /// customer without one still works but goes uncounted.
    /// </summary>
    [HideInInspector] public DayManager dayManager;

    /// <summary>
    /// Counts rejected meals; the value 2 sends the customer away.
    /// </summary>
    private int _attempts;
    private bool _hasOrdered;
    /// <summary>
    /// Clone of the served food, parented to this customer and moved each frame until it reaches a
    /// point one unit in front, then destroyed.
    /// </summary>
    private  GameObject _foodObj;

    /// <summary>
    /// Walking target: first the order zone point, then replaced by exitPoint when departing.
    /// </summary>
    private Transform _destinationPoint;
    private bool _walking;
    [SerializeField] private Transform exitPoint;   // drag your exit marker here

    /// <summary>
    /// Selects the exit behaviour in both the walking and rotation branches of Update.
    /// </summary>
    private bool _departing;
    private bool _rotating;
    /// <summary>
    /// Computed once in PrepareDeparture from the position at that moment.
    /// </summary>
    private Quaternion _departureRotationTarget;

    /// <summary>
    /// Prefab instantiated as a child one unit above the customer; its DialogueManager receives the
    /// Show and Hide calls.
    /// </summary>
    [SerializeField] private GameObject dialogue;
    private DialogueManager _dialogueManager;

    [Header("Reaction VFX")]
    [SerializeField] private GameObject happyVFXPrefab;
    [SerializeField] private GameObject angryVFXPrefab;
    /// <summary>
    /// Optional; SpawnReactionVFX falls back to 1.5 units above the customer's origin.
    /// </summary>
    [SerializeField] private Transform vfxSpawnPoint;



    private void Start()
    {
        // RandomPersonality reads DayManager.Instance, so a DayManager must already have run
        // Awake.
        personality = Personality.RandomPersonality();

        var oz = GameObject.FindGameObjectWithTag(orderZoneTag);
        // Returning here leaves _walking false, so the customer stays at its spawn point.
        if (oz == null) { Debug.LogError($"Customer: OrderZone with tag '{orderZoneTag}' not found!"); return; }

        var dest = oz.transform.Find("DestinationPoint");
        if (dest == null) { Debug.LogError("Customer: DestinationPoint not found as child of OrderZone!"); return; }

        _destinationPoint = dest;

        _walking = true;

        Debug.Log($"Customer: Starting walk toward {_destinationPoint.position}");

        // Created at once so _dialogueManager is non-null from the start; a fresh instance
        // replaces this reference when the arrival turn finishes.
        _dialogueManager = Instantiate(dialogue, transform.position + Vector3.up, Quaternion.identity,transform).GetComponent<DialogueManager>();

        

    }

    /// <summary>
    /// Each frame runs at most one of the walking or rotating branches; the served-food animation
    /// below runs regardless.
    /// </summary>
    private void Update()
    {
        // Translation
        if (_walking && _destinationPoint != null)
        {
            //Move
            var target = new Vector3(
                _destinationPoint.position.x,
                transform.position.y,
                _destinationPoint.position.z
            );

            // Face Destination
            var toTarget = (target - transform.position).normalized;
            // toTarget is normalized, so its squared length is about 1 or 0; the check avoids
            // LookRotation on a zero vector. While departing, the heading was already set by the
            // departure turn, so no steering happens.
            if (toTarget.sqrMagnitude > 0.0001f && !_departing)
            {
                var lookRot = Quaternion.LookRotation(toTarget);
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    lookRot,
                    rotationSpeed * Time.deltaTime
                );
            }

            // Maximum distance this frame: walkSpeed 2 at a 0.02 s frame gives 0.04 units.
            float step = walkSpeed * Time.deltaTime;
            transform.position = Vector3.MoveTowards(transform.position, target, step);

            // Arrived?
            if (Vector3.Distance(transform.position, target) <= step)
            {
                // MoveTowards lands exactly on the target once within one step, so this runs on
                // the frame of arrival.
                _walking = false;

                // Reaching the exit destroys the customer; DayManager then sees a null reference
                // and spawns the next one.
                if (_departing)
                {
                    // final departure arrival: destroy
                    Debug.Log("Customer: Reached exit point, destroyed");
                    // Returning skips the food animation for an object already marked for
                    // destruction.
                    Destroy(gameObject);
                    return;
                }
                else
                {
                    // final ordering rotation
                    _rotating = true;
                    Debug.Log("Customer: Arrived at destination; switching to final rotation");
                }
           

            }
        }
        // Rotation
        else if (_rotating)
        {
            // Slowly face Final Orientation
            Quaternion targetRot;
            // Departure turns toward the exit; arrival turns to the configured final angles.
            if (_departing)
            {
                targetRot = _departureRotationTarget;
            }
            else
            {
                targetRot = Quaternion.Euler(finalEulerAngles);
            }

            if (_rotating)
            {
                transform.rotation = Quaternion.RotateTowards(
                    transform.rotation,
                    targetRot,
                    rotationSpeed * Time.deltaTime
                );

                // Within half a degree the rotation is set exactly and the flag cleared, so this
                // block completes only once per turn.
                if (Quaternion.Angle(transform.rotation, targetRot) < .5f)
                {
                    transform.rotation = targetRot;
                    _rotating = false;

                    if (_departing)
                    {
                        // After facing the exit, walking resumes toward exitPoint, which
                        // PrepareDeparture made the destination.
                        _walking = true;
                        Debug.Log("Customer: Finished departure rotation, walking away");
                    }
                    else
                    {
                        Debug.Log("Customer: Final rotation complete");
                        // New dialogue instance at a fixed 90-degree yaw, then the personality's
                        // lines are shown as the order.
                        _dialogueManager = Instantiate(dialogue, transform.position + Vector3.up, Quaternion.Euler(0,90,0), transform).GetComponent<DialogueManager>();
                        _dialogueManager.Show(transform.position, personality.Dialogue);
                        _hasOrdered = true;
                    }
                }
            }
        }

        // Unity's object truthiness also treats a destroyed clone as false.
        if (_foodObj)
        {
            var target = transform.position + transform.forward;
            // Moves at 5 units per second toward a point one unit ahead; Vector3 equality in Unity
            // is approximate, and MoveTowards returns the target exactly once in reach, so the
            // clone is removed.
            _foodObj.transform.position = Vector3.MoveTowards(_foodObj.transform.position, target, 5f * Time.deltaTime);
            if (_foodObj.transform.position == target)
            {
                Destroy(_foodObj);
                _foodObj = null;
            }
        }
    }

    // Interaction
    public void Interact(Player player, out bool wasDestroyed)
    {
        // Food item given
        wasDestroyed = false;
        // With nothing held, or a non-food item, no branch runs and wasDestroyed stays false.
        var held = player.CurrentItemHeld();
        if (held != null && held is FoodItem)
        {
            var food = (FoodItem)held;

            // The held food is judged against this customer's dietary flags only; the attempt
            // count matters only on failure.
            if (MealValidator.IsValidMeal(food, personality.DietaryProfile))
            {
                // Success
                _dialogueManager.Show(transform.position, new List<string>() { happyMessage });
                SpawnReactionVFX(happyVFXPrefab);

                Debug.Log("Customer happy! Meal accepted.");
                // Disabled so the player cannot interact again during the three-second wait and
                // walk out.
                GetComponent<Collider>().enabled = false;

                // Give Food
                player.TakeItem(food);
                // Spawned one unit in front of the player, keeping the prefab's rotation, and
                // parented here so Update can slide it to the customer.
                _foodObj = Instantiate(food.prefab,
                           player.transform.position + player.transform.forward,
                           food.prefab.transform.rotation,
                           transform);

                // Only accepted meals are counted; DayManager saves after each one.
                dayManager?.RecordHappyCustomer();

                StartCoroutine(DelayedDeparture());
                wasDestroyed = true;
                return;
        }
            else
            {
                // First miss makes this 1 and only complains; second makes it 2 and the customer
                // leaves.
                _attempts++;

                if (_attempts >= 2)
                {
                    // second wrong attempt -> leave
                    Debug.Log("Customer angry leaving");
                    GetComponent<Collider>().enabled = false;
                    _dialogueManager.Show(transform.position, new List<string>() { secondTryMessage });
                    SpawnReactionVFX(angryVFXPrefab);
                    StartCoroutine(DelayedDeparture());
                    wasDestroyed = true;
                    return;
                }
                else
                {
                    // first wrong attempt
                    _dialogueManager.Show(transform.position, new List<string>() { firstTryMessage });
                    SpawnReactionVFX(angryVFXPrefab);
                    Debug.Log(firstTryMessage);
                }
            }
        }
    }

    /// <summary>
    /// The effect is not parented, so it stays where spawned as the customer walks off; a null
    /// prefab spawns nothing.
    /// </summary>
    private void SpawnReactionVFX(GameObject vfxPrefab)
    {
        if (vfxPrefab == null) return;

        Vector3 spawnPos = vfxSpawnPoint != null
            ? vfxSpawnPoint.position
            : transform.position + Vector3.up * 1.5f;

        Quaternion spawnRot = Quaternion.identity;

        GameObject vfx = Instantiate(vfxPrefab, spawnPos, spawnRot);

        // Auto-destroy after particle system finishes
        ParticleSystem ps = vfx.GetComponent<ParticleSystem>();
        // Lifetime is duration plus the largest start lifetime: 1 s duration and up to 2 s per
        // particle gives destruction after 3 s, after the last emitted particle has died.
        if (ps != null)
            Destroy(vfx, ps.main.duration + ps.main.startLifetime.constantMax);
        else
            Destroy(vfx, 3f); // fallback for non-PS prefabs
    }

    /// <summary>
    /// Holds the customer in place for three seconds after the reaction message and effect before
    /// turning to leave.
    /// </summary>
    IEnumerator DelayedDeparture()
    {
        // 3 Second Wait
        yield return new WaitForSeconds(3f);

        PrepareDeparture();

    }


    // Departure
    void PrepareDeparture()
    {
        // Without an exit the customer is removed at once, which DayManager treats the same as
        // leaving.
        if (exitPoint == null)
        {
            Debug.LogError("Customer: ExitPoint not assigned");
            Destroy(gameObject);
            return;
        }

        // Point walking at exit
        _destinationPoint = exitPoint;
        _departing = true;
        // _walking is cleared so Update runs the rotation branch first, then walks once facing the
        // exit.
        _walking = false;

        // Reuse Rotation toward exit
        _rotating = true;
        // Hides the reaction message shown by Interact.
        _dialogueManager.Hide();

        var exitOffset = exitPoint.position - transform.position;
        var flatDir = exitOffset.normalized;
        _departureRotationTarget = Quaternion.LookRotation(flatDir);

        _hasOrdered = true;
    }

    /// <summary>
    /// The profile is formatted with the enum's ToString.
    /// </summary>
    public string GetTooltip() => $"Hungry Customer\nNeeds: {personality.DietaryProfile}";
    public void ShowInfo() { }
    public void HideInfo() { }
}

/// <summary>
/// Pairs the lines a customer speaks with the dietary flags its meal must satisfy; the constructor
/// is private, so only RandomPersonality builds them.
/// </summary>
public struct Personality
{
    public List<string> Dialogue;
    public DietaryProfile DietaryProfile;

    Personality(List<string> dialogue, DietaryProfile dietaryProfile)
    {
        Dialogue = dialogue;
        DietaryProfile = dietaryProfile;
    }

    /// <summary>
    /// Rebuilds three tiers on each call and draws one entry with a weight set by the current day.
    /// </summary>
    public static Personality RandomPersonality()
    {
        // Day 1 uses the normal tier only, day 2 adds the hard tier, and any other value,
        // including 0 or less, uses all three.
        int day = DayManager.Instance.CurrentDay;

        List<Personality> normalPersonalities = new()
        {
            new Personality(
                new()
                {
                    "My son is only a few months old but is getting weaned off milk soon. I just want something fast that my husband thaw and feed to him while I get some much needed rest"
                },
                DietaryProfile.BabySoftFood | DietaryProfile.Vegetarian),
            new Personality(
                new()
                {
                    "I’m trying to cut back on dairy, so nothing with milk or cheese, please."
                },
                DietaryProfile.LactoseIntolerant),
            new Personality(
                new()
                {
                    "I can’t handle anything too heavy, no gluten for me today."
                },
                DietaryProfile.GlutenFree),
            new Personality(
                new()
                {
                    "I usually stick to non-meat meals these days. No animal products at all, please."
                },
                DietaryProfile.Vegan),
            new Personality(
                new()
                {
                    "Soft foods only and no dairy, please. We’re dealing with teething troubles here."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood),
            new Personality(
                new()
                {
                    "The kiddo has been getting off milk for a while now but we’ve only been feeding him the sweeter stuff. Mind making something that could introduce more veg into his diet?"
                },
                DietaryProfile.BabySoftFood | DietaryProfile.Vegetarian),
            new Personality(
                new()
                {
                    "I'm running off of three hours of sleep because the baby’s teeth are coming in. Something warm and soft to help the kid wind down after dinner would be a massive help."
                },
                DietaryProfile.BabySoftFood),
            new Personality(
                new()
                {
                    "A quick breakfast for my toddler? He needs more fibre in his diet, the diapers have been… gross recently."
                },
                DietaryProfile.BabySoftFood),
            new Personality(
                new()
                {
                    "Anything for dinner? The new fathers support group I’ve gone too only has more bland recipes and my kid loves tomato soup. I want to add more substance to it, however."
                },
                DietaryProfile.BabySoftFood | DietaryProfile.Vegetarian | DietaryProfile.Vegan)
        };

        List<Personality> hardPersonalities = new()
        {
            new Personality(
                new()
                {
                    "I’m lactose intolerant and gluten free, plus I’m a vegetarian, so meat, dairy, and gluten are out."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.GlutenFree | DietaryProfile.Vegetarian),
            new Personality(
                new()
                {
                    "My toddler still needs soft food, and I’m avoiding sugar. Thank you!"
                },
                DietaryProfile.BabySoftFood | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "No meat, no dairy, no gluten, and no sugar please, my dietician\u00A0is watching every ingredient..."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.GlutenFree | DietaryProfile.Vegetarian | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "My doctor’s orders: no dairy, vegetarian. Bonus points if it’s soft enough for my kid’s gums."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.Vegetarian),
            new Personality(
                new()
                {
                    "Soft foods only, no gluten, no dairy, no sugar, and can we keep it light? I’ve had a rough morning."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "I need something soft for my little one, and I’m cutting out gluten, dairy, and sugar today. Thank you!"
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "I’m avoiding meat and gluten, and my toddler still needs pureed meals. Soft and gluten-free, please."
                },
                DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegetarian),
            new Personality(
                new()
                {
                    "I’ve been told to cut meat and sugar. I’d love something vegetarian and low in sugar."
                },
                DietaryProfile.Vegetarian | DietaryProfile.Diabetic)
        };

        List<Personality> unfairPersonalities = new()
        {
            new Personality(
                new()
                {
                    "My doctor says no gluten, no dairy, soft meals only, low sugar, and vegetarian, one more slip and I’m in trouble..."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegetarian | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "I’m fully vegan, gluten-free, diabetic-friendly, soft if possible, and I can’t have dairy or sugar."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegan | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "No meat, no dairy, no gluten, low sugar, soft texture, and vegetarian. My nutritionist is watching every bite, and to be honest, she's quite scary..."
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegetarian | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "It’s a bit of a list: vegan, gluten-free, no sugar, no dairy, and it needs to be soft for my son, sorry!"
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegan | DietaryProfile.Diabetic),
            new Personality(
                new()
                {
                    "My cat and I are both on strict diets. Mine’s vegan, gluten-free, sugar-free, dairy-free, and everything has to be soft. We’re in this together!"
                },
                DietaryProfile.LactoseIntolerant | DietaryProfile.BabySoftFood | DietaryProfile.GlutenFree | DietaryProfile.Vegan | DietaryProfile.Diabetic)
        };

        // Each entry carries its own weight, so a tier's share is entry count times weight.
        List<(Personality personality, int weight)> weightedPool = new();

        // Day 1: nine normal entries at weight 1, total 9, each equally likely.
        if (day == 1)
        {
            // Day 1: Normal 100%
            foreach (var p in normalPersonalities)
                weightedPool.Add((p, 1));
        }
        else if (day == 2)
        {
            // Day 2: Normal and Hard
            foreach (var p in normalPersonalities)
                weightedPool.Add((p, 1));
            // Day 2: 9 normal plus 8 hard at weight 2 gives a total of 25, so a hard customer
            // comes up 16 times in 25.
            foreach (var p in hardPersonalities)
                weightedPool.Add((p, 2)); // Hard gets 2x weight
        }
        else
        {
            // Day 3+: Normal, Hard and Unfair
            foreach (var p in normalPersonalities)
                weightedPool.Add((p, 1));

            // Day 3 and later: 9 + 8×3 + 5×2 gives a total of 43: normal 9/43, hard 24/43, unfair
            // 10/43.
            foreach (var p in hardPersonalities)
                weightedPool.Add((p, 3));

            foreach (var p in unfairPersonalities)
                weightedPool.Add((p, 2));
        }

        // Pick weighted random
        int totalWeight = weightedPool.Sum(item => item.weight);
        // The integer upper bound is exclusive, so the pick ranges over 0 to totalWeight − 1.
        int randomPick = Random.Range(0, totalWeight);

        int cumulative = 0;
        // Returns the first entry whose running total exceeds the pick: on day 2 a pick of 10
        // passes the nine normals (total 9) and stops at the first hard entry (total 11).
        foreach (var (pers, weight) in weightedPool)
        {
            cumulative += weight;
            if (randomPick < cumulative)
                return pers;
        }

        // Fallback
        return normalPersonalities[0];
    }
}
