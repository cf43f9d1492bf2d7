// The host's part, done in code where Unity reads scene files: builds the four scenes by build index,
// setting the fields that the scripts read (shared/scenes.md), and runs the stand-in's player loop
// from the title. Text, video and sounds are plain placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public static class Scenes
{
    #region Start

    public static void Main()
    {
        Register();
        PlayerLoop.Run(0);
    }

    // The level files are assets: read once, the same objects in every build of the game scene.
    private static List<TextAsset> levels;

    public static void Register()
    {
        levels = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Levels"), "*.txt")
            .OrderBy(f => f)
            .Select(f => new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) })
            .ToList();
        PlayerLoop.RegisterScene(0, BuildTitle);
        PlayerLoop.RegisterScene(1, BuildGame);
        PlayerLoop.RegisterScene(2, () => BuildCutscene("Intro", 1));
        PlayerLoop.RegisterScene(3, () => BuildCutscene("Outro", 0));
    }

    #endregion

    #region Scenes

    private static void BuildTitle()
    {
        PlayerLoop.viewMin = new Vector2(0, -1);
        PlayerLoop.viewMax = new Vector2(30, 8);

        var audioMaster = Make("AudioMaster").AddComponent<AudioMasterContainer>();
        audioMaster.myGameObject = audioMaster.gameObject;
        var particles = Make("Particles").AddComponent<Particles_DDOL>();
        particles.myGameObject = particles.gameObject;
        var rockWall = Make("RockWall").AddComponent<RockWallController>();
        rockWall.myGameObject = rockWall.gameObject;
        rockWall.myAnimator = rockWall.gameObject.AddComponent<Animator>();

        var startScreen = Make("StartScreen").AddComponent<StartScreen>();
        string[] labels = { "Continue", "New Game", "Lore", "Music On", "Sound FX On", "Credits", "Quit" };
        var texts = new Text[labels.Length];
        for (int i = 0; i < labels.Length; i++)
        {
            startScreen.menuItems.Add(Make("Item", null, 1, 6 - i).transform);
            texts[i] = MakeText(labels[i], null, 2, 6 - i, labels[i]);
        }
        startScreen.continueText = texts[0];
        startScreen.musicText = texts[3];
        startScreen.soundfxText = texts[4];
        startScreen.inactiveColor = new Color(0.5f, 0.5f, 0.5f, 1);
        var marker = Make(">", null, 1, 6);
        marker.AddComponent<SpriteRenderer>();
        startScreen.menuSelector = marker.transform;
        startScreen.selectorAnim = marker.AddComponent<Animator>();
        startScreen.myFadeScreen = MakeFade("Fade");
        startScreen.myAudioSourceController = MakeAudio(Make("Music"), true);
        startScreen.mySoundFXController = MakeAudio(Make("SoundFX"), false);
        startScreen.creditsObj = MakeText("Credits", null, 14, 6, "Credits\n\nScripts: the game's developers\nEngine: a stand-in").gameObject;
        startScreen.creditsAnim = startScreen.creditsObj.AddComponent<Animator>();
        startScreen.creditsObj.SetActive(false);

        var narrative = Make("Narrative").AddComponent<NarrativeController>();
        narrative.pages = new GameObject[3];
        for (int i = 0; i < narrative.pages.Length; i++)
        {
            narrative.pages[i] = MakeText("Page", null, 14, 6, "Lore, page " + (i + 1) + " of 3\n\n(right: next page)").gameObject;
            narrative.pages[i].SetActive(false);
        }
        narrative.background = Make("Background");
        narrative.background.SetActive(false);
        narrative.myStartScreen = startScreen;
        startScreen.myNarrativeController = narrative;
    }

    private static void BuildCutscene(string name, int levelNum)
    {
        PlayerLoop.viewMin = new Vector2(0, 0);
        PlayerLoop.viewMax = new Vector2(20, 4);

        var video = MakeText(name, null, 2, 2, "(" + name + " video)").gameObject;
        var player = video.AddComponent<VideoPlayer>();
        player.length = 3;
        var volume = video.AddComponent<AudioSourceController>();
        volume.myVideoPlayer = player;
        volume.musicSource = true;

        var cutscene = Make("Cutscene").AddComponent<IntroCutsceneController>();
        cutscene.myVideoPlayer = player;
        cutscene.levelNum = levelNum;
        cutscene.myFadeScreen_Dark = MakeFade("Dark");
        cutscene.myFadeScreen_Light = MakeFade("Light");
    }

    private static void BuildGame()
    {
        PlayerLoop.viewMin = new Vector2(-2, -1);
        PlayerLoop.viewMax = new Vector2(20, 7);

        var gameMaster = Make("GameMaster").AddComponent<GameMaster>();
        gameMaster.myLevels = new List<TextAsset>(levels);
        gameMaster.myFadeScreen = MakeFade("Fade");
        gameMaster.myFadeScreen_Dark = MakeFade("Dark");
        gameMaster.myAudioSourceController = MakeAudio(Make("Music"), true);
        gameMaster.introOutro = gameMaster.gameObject.AddComponent<Animator>();
        gameMaster.myAudioSource = MakeAudio(gameMaster.gameObject, false).myAudioSource;
        gameMaster.successClip = Clip("Success");
        gameMaster.gameObject.AddComponent<EndGame>();
        gameMaster.gameObject.AddComponent<ReadTextAsset>();

        var grid = Make("Grid").AddComponent<Grid>();
        SetField(grid, "myTransform", grid.transform);
        grid.myAnimator = grid.gameObject.AddComponent<Animator>();
        var selector = Make("Selector").AddComponent<Selector>();
        SetField(selector, "myTransform", selector.transform);
        selector.myGameObject = selector.gameObject;
        selector.myAnimator = selector.gameObject.AddComponent<Animator>();
        Make(">", selector.transform, -3, 0).AddComponent<SpriteRenderer>();
        selector.gameObject.SetActive(false);
        grid.rowSelector = selector;
        gameMaster.selectorObj = selector.gameObject;

        // The pools hold enough for the largest level: a tile and a chunk a cell, a row a line.
        var bucket = Make("Bucket").AddComponent<Bucket>();
        bucket.chunkBucket = Make("Chunks", null, -50, 0).transform;
        bucket.rowBucket = Make("Rows", null, -50, 0).transform;
        bucket.tileBucket = Make("Tiles", null, -50, 0).transform;
        int cells = levels.Max(l => l.text.Split('\n').Sum(line => line.Split(' ').Length));
        for (int i = 0; i < cells; i++)
        {
            var tile = Make(".", bucket.tileBucket).AddComponent<Tile>();
            tile.myTransform = tile.transform;
            tile.gameObject.AddComponent<SpriteRenderer>();
        }
        for (int i = 0; i < cells; i++)
        {
            MakeChunk(bucket.chunkBucket);
        }
        for (int i = levels.Max(l => l.text.Split('\n').Length); i > 0; i--)
        {
            var row = Make("Row", bucket.rowBucket).AddComponent<Row>();
            row.myTransform = row.transform;
            row.myAudioSource = MakeAudio(row.gameObject, false).myAudioSource;
            row.rockSlideClips = new[] { Clip("RockSlide") };
        }

        var health = Make("Health", null, 0, 6).AddComponent<HealthMeter>();
        health.gameObject.AddComponent<HorizontalLayoutGroup>();
        health.myTransform = health.transform;
        health.healthSlot = Make("Heart");
        health.healthSlot.AddComponent<Image>().enabled = false;
        health.myAudioSource = MakeAudio(health.gameObject, false).myAudioSource;
        health.healClip = Clip("Heal");
        health.killClip = Clip("Kill");

        var spell = Make("Spell", null, 6, 6).AddComponent<HealingSpell>();
        spell.spellImage = spell.gameObject.AddComponent<Image>();
        spell.spellImage.enabled = false;

        var shake = Make("Camera").AddComponent<ScreenShake>();
        shake.myTransform = shake.transform;
        shake.addedDuration = 0.3f;
        shake.shakeMagnitude = 0.1f;
        shake.dampingSpeed = 1;

        var constellation = Make("Constellation", null, -50, 20).AddComponent<ConstellationMovement>();
        SetField(constellation, "myTransform", constellation.transform);
        var outside = Make("Outside", null, -50, 30).AddComponent<OutsideLightController>();
        outside.topLight = Make("TopLight", outside.transform);
        outside.bottomLight = Make("BottomLight", outside.transform);
        outside.lights = new SpriteRenderer[8];
        for (int i = 0; i < outside.lights.Length; i++)
        {
            outside.lights[i] = Make("Light", outside.transform).AddComponent<SpriteRenderer>();
        }

        var tutorial = Make("Tutorial").AddComponent<TutorialController>();
        tutorial.myTutorials = new[] { MakeText("Hint", null, 7, 4, "Up/Down: pick a row\nLeft/Right: shift it\nSpace: restart\nEsc: title") };
        tutorial.myTutorials[0].enabled = false;
    }

    /// <summary>
    /// A pooled chunk: one inactive child with a sprite for each kind, and the marker beside it.
    /// </summary>
    private static void MakeChunk(Transform pool)
    {
        var chunk = Make("Chunk", pool).AddComponent<Chunk>();
        GameObject chunkObj = chunk.gameObject;
        chunk.myTransform = chunk.transform;
        chunk.myGameObject = chunkObj;
        chunk.myAnimator = chunkObj.AddComponent<Animator>();
        chunk.mySelectorRenderer = Make("<", chunk.transform, 0.5f, 0).AddComponent<SpriteRenderer>();
        chunk.mySelectorRenderer.enabled = false;
        chunk.burningParticles = chunkObj.AddComponent<ParticleSystem>();
        chunk.myAudioSource = MakeAudio(chunkObj, false).myAudioSource;
        chunk.burningClip = Clip("Burning");

        chunk.rockObj = MakePart("Rock", chunk);
        chunk.lavaObj = MakePart("Lava", chunk);
        chunk.healthObj = MakePart("Gem", chunk);
        var gemHealth = chunk.healthObj.AddComponent<Chunk_Health>();
        gemHealth.myChunk = chunk;
        gemHealth.totalHealth = 1;

        chunk.wizardObj = MakePart("Wizard", chunk);
        var wizardHealth = chunk.wizardObj.AddComponent<Chunk_Health>();
        wizardHealth.myChunk = chunk;
        wizardHealth.totalHealth = 4;
        var wizardFalling = MakeFalling(chunk.wizardObj, chunk);
        wizardFalling.wizardAnimator = chunk.wizardObj.AddComponent<Animator>();
        wizardFalling.impactParticles = chunk.wizardObj.AddComponent<ParticleSystem>();
        wizardFalling.wizardFallClip = Clip("WizardFall");
        var hat = chunk.wizardObj.AddComponent<WizardHat>();
        hat.baseTransform = Make("HatBase", chunk.wizardObj.transform, 0, 0.3f).transform;
        hat.tipTransform = Make("HatTip", chunk.wizardObj.transform, 0.2f, 0.7f).transform;
        hat.hatLine = chunk.wizardObj.AddComponent<LineRenderer>();

        chunk.fallingObj = MakePart("Falling", chunk);
        MakeFalling(chunk.fallingObj, chunk);
    }

    #endregion

    #region Helpers

    private static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = new Vector2(x, y);
        return made;
    }

    // Unity fills private serialized fields from the scene file.
    private static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static Text MakeText(string name, Transform parent, float x, float y, string text)
    {
        var made = Make(name, parent, x, y).AddComponent<Text>();
        made.text = text;
        return made;
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    // Kept out of the view: the picture has no shades to show a fade with.
    private static FadeScreen MakeFade(string name)
    {
        var fade = Make(name, null, -100, -100).AddComponent<FadeScreen>();
        fade.transitionImage = fade.gameObject.AddComponent<Image>();
        return fade;
    }

    private static AudioSourceController MakeAudio(GameObject owner, bool music)
    {
        var controller = owner.AddComponent<AudioSourceController>();
        controller.myAudioSource = owner.AddComponent<AudioSource>();
        controller.myAudioSource.playOnAwake = music;
        controller.musicSource = music;
        controller.soundFXSource = !music;
        return controller;
    }

    private static GameObject MakePart(string name, Chunk chunk)
    {
        var part = Make(name, chunk.transform);
        part.AddComponent<SpriteRenderer>();
        part.SetActive(false);
        return part;
    }

    private static Chunk_Falling MakeFalling(GameObject owner, Chunk chunk)
    {
        var falling = owner.AddComponent<Chunk_Falling>();
        falling.myChunk = chunk;
        falling.myAudioSource = chunk.myAudioSource;
        falling.rockFallClip = Clip("RockFall");
        return falling;
    }

    #endregion
}
