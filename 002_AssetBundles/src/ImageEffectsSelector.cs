/*
 * Turns six image-effect components on the same GameObject on and off, either from
 * per-quality-level flag arrays or from hard-coded presets. The component references are looked up
 * by the initialization methods, guarded by effectsInitialized, and Awake, Start and OnEnable all
 * route into that lookup, so whichever runs first does it. The show methods read a quality level
 * from DisplayQualityManager and use it as an index into each effect's bool array, optionally only
 * for effects whose tag string matches. The hide methods and presets only write enabled flags.
 * Every write is skipped for an effect the GameObject lacks, and the getters hand out the cached
 * references, which stay null until a lookup has run.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class ImageEffectsSelector : MonoBehaviour
{
    /// <summary>
    /// Cached component references filled by the lookup methods; each stays null if the GameObject
    /// lacks that component, and every method tests for null before touching one.
    /// </summary>
    BloomOptimized bloomOptimizedEffect;
    Bloom bloomEffect;
    BlurOptimized blurOptimizedEffect;
    VignetteAndChromaticAberration vignetteEffect;
    NoiseAndGrain noiseAndGrainEffect;
    Grayscale grayscaleEffect;
    /// <summary>
    /// Guards the one-time lookup. AwakeEffects and InitializeEffectsAndShow set it to true;
    /// InitializeEffects and CacheEffectComponents leave it false, so only the first two stop later
    /// lookups.
    /// </summary>
    bool effectsInitialized = false;
    /// <summary>
    /// Per-effect enabled flag for each quality level. The show methods use the level from
    /// DisplayQualityManager as the index, so it must be below the array length (3 unless changed
    /// in the Inspector) or an IndexOutOfRangeException is thrown. Example: level 2 reads
    /// bloomOptimized[2].
    /// </summary>
    public bool[] bloomOptimized = new bool[3];
    /// <summary>
    /// Group tag compared with string.Equals by the WithTag methods; the default empty string
    /// matches their default argument, so untagged effects answer calls made without a tag.
    /// </summary>
    public string bloomOptimizedTag = "";
    public bool[] bloom = new bool[3];
    public string bloomTag = "";
    public bool[] blurOptimized = new bool[3];
    public string blurOptimizedTag = "";
    public bool[] vignetteAndChromaticAberation = new bool[3];
    public string vignetteAndChromaticAberationTag = "";
    public bool[] noiseAndGrain = new bool[3];
    public string noiseAndGrainTag = "";
    public bool[] grayscale = new bool[3];
    public string grayscaleTag = "";
    /// <summary>
    /// When true, the first lookup also applies the quality-level flags right away; when false the
    /// effects keep whatever enabled state they already had.
    /// </summary>
    public bool showOnAwake = true;

    /// <summary>
    /// Awake, Start and OnEnable all call the same guarded lookup, so whichever Unity runs first
    /// does the work and later calls return at once while the flag is true.
    /// </summary>
    void Awake()
    {
        AwakeEffects();
    }

    void Start()
    {
        AwakeEffects();
    }

    void OnEnable()
    {
        AwakeEffects();
    }

    public void AwakeEffects()
    {
        if (!effectsInitialized)
        {
            // Set before ShowAllEffects runs, because ShowAllEffects calls back into AwakeEffects;
            // with the flag already true that inner call returns immediately instead of recursing
            // without end.
            effectsInitialized = true;

            // get the references only one time
            bloomOptimizedEffect = gameObject.GetComponent<BloomOptimized>();
            bloomEffect = gameObject.GetComponent<Bloom>();
            blurOptimizedEffect = gameObject.GetComponent<BlurOptimized>();
            vignetteEffect = gameObject.GetComponent<VignetteAndChromaticAberration>();
            noiseAndGrainEffect = gameObject.GetComponent<NoiseAndGrain>();
            grayscaleEffect = gameObject.GetComponent<Grayscale>();

            if (showOnAwake)
                ShowAllEffects();
        }
    }

    /// <summary>
    /// Same steps as AwakeEffects, and the two share the flag: after either has run, both return
    /// without doing anything.
    /// </summary>
    public void InitializeEffectsAndShow()
    {
        if (!effectsInitialized)
        {
            effectsInitialized = true;

            bloomOptimizedEffect = gameObject.GetComponent<BloomOptimized>();
            bloomEffect = gameObject.GetComponent<Bloom>();
            blurOptimizedEffect = gameObject.GetComponent<BlurOptimized>();
            vignetteEffect = gameObject.GetComponent<VignetteAndChromaticAberration>();
            noiseAndGrainEffect = gameObject.GetComponent<NoiseAndGrain>();
            grayscaleEffect = gameObject.GetComponent<Grayscale>();

            if (showOnAwake)
                ShowAllEffects();
        }
    }

    /// <summary>
    /// Fetches the components but leaves effectsInitialized false. With showOnAwake true,
    /// ApplyStoredEffectStates then calls InitializeEffectsAndShow, which sees the flag still
    /// false, fetches again, sets it true and runs ShowAllEffects before the high-level flags are
    /// applied once more. With showOnAwake false the flag stays false, so every call fetches the
    /// components again.
    /// </summary>
    public void InitializeEffects()
    {
        if (!effectsInitialized)
        {
            effectsInitialized = false;

            bloomOptimizedEffect = gameObject.GetComponent<BloomOptimized>();
            bloomEffect = gameObject.GetComponent<Bloom>();
            blurOptimizedEffect = gameObject.GetComponent<BlurOptimized>();
            vignetteEffect = gameObject.GetComponent<VignetteAndChromaticAberration>();
            noiseAndGrainEffect = gameObject.GetComponent<NoiseAndGrain>();
            grayscaleEffect = gameObject.GetComponent<Grayscale>();

            if (showOnAwake)
                ApplyStoredEffectStates();
        }
    }

    /// <summary>
    /// Like InitializeEffects but goes through ApplyStoredEffectStatesOnce, whose AwakeEffects call
    /// does a second fetch, sets the flag and shows all effects before the flags are applied again.
    /// With showOnAwake false nothing sets the flag, so CacheAndApplyEffectsWithTag refetches on
    /// each call.
    /// </summary>
    public void CacheEffectComponents()
    {
        if (!effectsInitialized)
        {
            effectsInitialized = false;

            bloomOptimizedEffect = gameObject.GetComponent<BloomOptimized>();
            bloomEffect = gameObject.GetComponent<Bloom>();
            blurOptimizedEffect = gameObject.GetComponent<BlurOptimized>();
            vignetteEffect = gameObject.GetComponent<VignetteAndChromaticAberration>();
            noiseAndGrainEffect = gameObject.GetComponent<NoiseAndGrain>();
            grayscaleEffect = gameObject.GetComponent<Grayscale>();

            if (showOnAwake)
                ApplyStoredEffectStatesOnce();
        }
    }

    /// <summary>
    /// Disables only effects whose tag equals the argument, compared ordinally by string.Equals. It
    /// does no lookup first, so before any initialization method has run every reference is null
    /// and the call changes nothing. A null tag matches no effect.
    /// </summary>
    public void HideAllEffectsWithTag(string tag = "")
    {
        // UnityEngine.Object overloads the null comparison, so a component destroyed after caching
        // is skipped here as well.
        if (null != bloomOptimizedEffect && bloomOptimizedTag.Equals(tag))
        {
            bloomOptimizedEffect.enabled = false;
        }
        if (null != bloomEffect && bloomTag.Equals(tag))
        {
            bloomEffect.enabled = false;
        }
        if (null != blurOptimizedEffect && blurOptimizedTag.Equals(tag))
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect && vignetteAndChromaticAberationTag.Equals(tag))
        {
            vignetteEffect.enabled = false;
        }
        if (null != noiseAndGrainEffect && noiseAndGrainTag.Equals(tag))
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect && grayscaleTag.Equals(tag))
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// Runs the guarded lookup first, so it works even before Awake, then sets each tag-matching
    /// effect from its array at the high quality level. Effects with other tags keep their current
    /// state rather than being turned off.
    /// </summary>
    public void ShowAllEffectsWithTag(string tag = "")
    {
        AwakeEffects();

        // Read once per call and cast to int, so all six effects are indexed with the same level.
        int qualityLevel = (int)DisplayQualityManager.GetHighQualityLevel();

        // An array is indexed only for an effect that exists and matches, so an out-of-range level
        // throws only when at least one such effect is present.
        if (null != bloomOptimizedEffect && bloomOptimizedTag.Equals(tag))
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect && bloomTag.Equals(tag))
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect && blurOptimizedTag.Equals(tag))
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect && vignetteAndChromaticAberationTag.Equals(tag))
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect && noiseAndGrainTag.Equals(tag))
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect && grayscaleTag.Equals(tag))
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Identical to ShowAllEffectsWithTag: same lookup, same high quality level, same tag filter.
    /// </summary>
    public void ShowEffectsWithTagOnce(string tag = "")
    {
        AwakeEffects();

        int qualityLevel = (int)DisplayQualityManager.GetHighQualityLevel();

        if (null != bloomOptimizedEffect && bloomOptimizedTag.Equals(tag))
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect && bloomTag.Equals(tag))
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect && blurOptimizedTag.Equals(tag))
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect && vignetteAndChromaticAberationTag.Equals(tag))
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect && noiseAndGrainTag.Equals(tag))
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect && grayscaleTag.Equals(tag))
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Uses InitializeEffectsAndShow for the lookup and GetFixedQualityLevel instead of
    /// GetHighQualityLevel. If this call does the first lookup and showOnAwake is true,
    /// ShowAllEffects first applies high-level flags to every effect, then tag-matching ones are
    /// overwritten with fixed-level flags while the rest keep the high-level state.
    /// </summary>
    public void ShowInitializedEffectsWithTag(string tag = "")
    {
        InitializeEffectsAndShow();

        int qualityLevel = (int)DisplayQualityManager.GetFixedQualityLevel();

        if (null != bloomOptimizedEffect && bloomOptimizedTag.Equals(tag))
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect && bloomTag.Equals(tag))
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect && blurOptimizedTag.Equals(tag))
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect && vignetteAndChromaticAberationTag.Equals(tag))
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect && noiseAndGrainTag.Equals(tag))
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect && grayscaleTag.Equals(tag))
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Same as ShowInitializedEffectsWithTag except the lookup goes through CacheEffectComponents,
    /// which can leave effectsInitialized false and refetch on later calls.
    /// </summary>
    public void CacheAndApplyEffectsWithTag(string tag = "")
    {
        CacheEffectComponents();

        int qualityLevel = (int)DisplayQualityManager.GetFixedQualityLevel();

        if (null != bloomOptimizedEffect && bloomOptimizedTag.Equals(tag))
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect && bloomTag.Equals(tag))
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect && blurOptimizedTag.Equals(tag))
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect && vignetteAndChromaticAberationTag.Equals(tag))
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect && noiseAndGrainTag.Equals(tag))
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect && grayscaleTag.Equals(tag))
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Turns off every cached effect regardless of tag, without a lookup; the arrays are untouched,
    /// so a later show call restores the quality-based state.
    /// </summary>
    public void HideAllEffects()
    {
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = false;
        }
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = false;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// Same result as HideAllEffects; only the order in which the six effects are disabled differs.
    /// </summary>
    public void DisableAllEffectComponents()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = false;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = false;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// Applies the high-level flags to all six effects, ignoring tags. It is reached from
    /// AwakeEffects during the first lookup, where its own AwakeEffects call returns at once
    /// because the flag is already set. Example: with level 1 and grayscale = {true, false, true},
    /// Grayscale ends up disabled.
    /// </summary>
    public void ShowAllEffects()
    {
        AwakeEffects();

        int qualityLevel = (int)DisplayQualityManager.GetHighQualityLevel();

        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect)
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Same body as ShowAllEffects: guarded lookup, then every existing effect takes its high-level
    /// flag.
    /// </summary>
    public void ApplyStoredEffectStatesOnce()
    {
        AwakeEffects();

        int qualityLevel = (int)DisplayQualityManager.GetHighQualityLevel();

        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect)
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Like ShowAllEffects but the lookup goes through InitializeEffectsAndShow; when that does the
    /// first lookup with showOnAwake true, the same flags are applied twice, once inside
    /// ShowAllEffects and once here.
    /// </summary>
    public void ApplyStoredEffectStates()
    {
        InitializeEffectsAndShow();

        int qualityLevel = (int)DisplayQualityManager.GetHighQualityLevel();

        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect)
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Applies the fixed-level flags to every effect after the lookup; on a first lookup with
    /// showOnAwake true, the high-level flags are applied first by ShowAllEffects and then replaced
    /// here.
    /// </summary>
    public void InitializeAndApplyEffectStates()
    {
        InitializeEffectsAndShow();

        int qualityLevel = (int)DisplayQualityManager.GetFixedQualityLevel();

        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = bloomOptimized[qualityLevel];
        }
        if (null != bloomEffect)
        {
            bloomEffect.enabled = bloom[qualityLevel];
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = blurOptimized[qualityLevel];
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = vignetteAndChromaticAberation[qualityLevel];
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = noiseAndGrain[qualityLevel];
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = grayscale[qualityLevel];
        }
    }

    /// <summary>
    /// Hard-coded preset: BloomOptimized, BlurOptimized and the vignette on; Bloom, noise and
    /// grayscale off. Presets ignore tags, quality arrays and showOnAwake and do no lookup, so
    /// before initialization they change nothing. Each preset turns on exactly one of Bloom and
    /// BloomOptimized.
    /// </summary>
    public void ApplyOptimizedBloomPreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = true;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = true;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = true;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// Writes exactly the same six states as ApplyOptimizedBloomPreset.
    /// </summary>
    public void ResetOptimizedBloomPreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = true;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = true;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = true;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// The only preset that enables the full Bloom, together with the vignette and grayscale;
    /// BloomOptimized, blur and noise are turned off.
    /// </summary>
    public void ApplyBloomVignetteGrayscalePreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = true;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = false;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = true;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = false;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = true;
        }
    }

    /// <summary>
    /// BloomOptimized, vignette and noise on; Bloom, blur and grayscale off.
    /// </summary>
    public void ApplyOptimizedVignetteNoisePreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = true;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = true;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = true;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// BloomOptimized, noise and grayscale on; Bloom, blur and vignette off.
    /// </summary>
    public void ApplyOptimizedNoiseGrayscalePreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = true;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = false;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = false;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = true;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = true;
        }
    }

    /// <summary>
    /// Everything on except Bloom and grayscale.
    /// </summary>
    public void ApplyBloomOptimizedBlurVignetteNoisePreset()
    {
        if (null != bloomEffect)
        {
            bloomEffect.enabled = false;
        }
        if (null != bloomOptimizedEffect)
        {
            bloomOptimizedEffect.enabled = true;
        }
        if (null != blurOptimizedEffect)
        {
            blurOptimizedEffect.enabled = true;
        }
        if (null != vignetteEffect)
        {
            vignetteEffect.enabled = true;
        }
        if (null != noiseAndGrainEffect)
        {
            noiseAndGrainEffect.enabled = true;
        }
        if (null != grayscaleEffect)
        {
            grayscaleEffect.enabled = false;
        }
    }

    /// <summary>
    /// The getters return the cached reference as is: null before any lookup or when the component
    /// is missing, so callers must check. The several names for each effect all return the same
    /// field and never trigger a lookup.
    /// </summary>
    public BloomOptimized GetBloomOptimizedEffect()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized FetchBloomOptimizedEffect()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized RetrieveBloomOptimizedEffect()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized FetchBloomOptimizedComponent()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized RetrieveBloomOptimizedComponent()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized FetchBloomOptimizedInstance()
    {
        return bloomOptimizedEffect;
    }

    public BloomOptimized FetchBloomOptimizedHandle()
    {
        return bloomOptimizedEffect;
    }

    /// <summary>
    /// Bloom getters; each returns bloomEffect, null until a lookup has found the component.
    /// </summary>
    public Bloom GetBloomEffect()
    {
        return bloomEffect;
    }

    public Bloom FetchBloomEffect()
    {
        return bloomEffect;
    }

    public Bloom RetrieveBloomEffect()
    {
        return bloomEffect;
    }

    public Bloom FetchBloomComponent()
    {
        return bloomEffect;
    }

    public Bloom RetrieveBloomComponent()
    {
        return bloomEffect;
    }

    public Bloom FetchBloomInstance()
    {
        return bloomEffect;
    }

    /// <summary>
    /// BlurOptimized getters, all returning blurOptimizedEffect.
    /// </summary>
    public BlurOptimized GetBlurOptimizedEffect()
    {
        return blurOptimizedEffect;
    }

    public BlurOptimized FetchBlurOptimizedEffect()
    {
        return blurOptimizedEffect;
    }

    public BlurOptimized FetchBlurOptimizedComponent()
    {
        return blurOptimizedEffect;
    }

    public BlurOptimized RetrieveBlurOptimizedComponent()
    {
        return blurOptimizedEffect;
    }

    public BlurOptimized FetchBlurOptimizedInstance()
    {
        return blurOptimizedEffect;
    }

    /// <summary>
    /// Both vignette getters return vignetteEffect.
    /// </summary>
    public VignetteAndChromaticAberration GetVignetteAndChromaticAberrationEffect()
    {
        return vignetteEffect;
    }

    public VignetteAndChromaticAberration FetchVignetteEffect()
    {
        return vignetteEffect;
    }

    /// <summary>
    /// Noise getters, all returning noiseAndGrainEffect.
    /// </summary>
    public NoiseAndGrain GetNoiseAndGrainEffect()
    {
        return noiseAndGrainEffect;
    }

    public NoiseAndGrain FetchNoiseAndGrainEffect()
    {
        return noiseAndGrainEffect;
    }

    public NoiseAndGrain RetrieveNoiseAndGrainEffect()
    {
        return noiseAndGrainEffect;
    }

    public NoiseAndGrain FetchNoiseGrainComponent()
    {
        return noiseAndGrainEffect;
    }

    /// <summary>
    /// Grayscale getters, all returning grayscaleEffect.
    /// </summary>
    public Grayscale GetGrayscaleEffect()
    {
        return grayscaleEffect;
    }

    public Grayscale FetchGrayscaleEffect()
    {
        return grayscaleEffect;
    }

    public Grayscale RetrieveGrayscaleEffect()
    {
        return grayscaleEffect;
    }

    public Grayscale FetchGrayscaleComponent()
    {
        return grayscaleEffect;
    }

    public Grayscale RetrieveGrayscaleComponent()
    {
        return grayscaleEffect;
    }

    public Grayscale FetchGrayscaleInstance()
    {
        return grayscaleEffect;
    }

    public Grayscale FetchGrayscaleHandle()
    {
        return grayscaleEffect;
    }
}
