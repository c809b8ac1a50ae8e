// The host's part, in place of the editor's scenes and the engine's player: builds the title and
// game scenes in code, runs frames from typed keys and prints what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    public static void Main()
    {
        // Builders must be registered before any load, because LoadScene only records the index
        // and the frame's end looks it up in Builders; the title scene is built at the end of the
        // first Frame, which also wakes its behaviours, so the first printed screen is already the
        // title.
        Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        Console.WriteLine(Screen());
        // Reads until end of input, where ReadLine gives null, and prints the screen after every
        // line.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Play(line);
            Console.WriteLine(Screen());
        }
    }

    public static void Register()
    {
        SceneManager.Builders[0] = BuildTitle;
        SceneManager.Builders[1] = BuildGame;
    }

    /// <summary>A whole number N runs N seconds of frames with no key; else each letter is a frame with that key down.</summary>
    public static void Play(string line)
    {
        // At 60 frames a second, matching the frame time of 1/60: "12" runs 720 empty frames,
        // while "0" or a negative number runs none.
        if (int.TryParse(line, out int seconds))
            for (int i = 0; i < seconds * 60; i++)
                Engine.Frame();
        else
            foreach (char c in line.ToUpperInvariant())
                if (c >= 'A' && c <= 'Z')
                    Engine.Frame((KeyCode)(c - 'A'));
    }

    /// <summary>
    /// The new GameObject adds itself to the scene being built; the component is added after
    /// parenting, and a null parent leaves the object at the root.
    /// </summary>
    static T Make<T>(string name, Transform parent = null) where T : Component, new()
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        return go.AddComponent<T>();
    }

    public static void BuildTitle()
    {
        var title = Make<Title>("Title");
        // The blinking renderer sits on the Title's own object; Screen reports its enabled flag.
        title.press = title.gameObject.AddComponent<SpriteRenderer>();
    }

    public static void BuildGame()
    {
        var audio = Make<AudioManager>("AudioManager");
        audio.MusicSource = audio.gameObject.AddComponent<AudioSource>();
        // Four sound-effect sources share one object, held in an array.
        audio.SFXSource = Enumerable.Range(0, 4).Select(i => audio.gameObject.AddComponent<AudioSource>()).ToArray();
        audio.SFXPunk = new AudioClip("punk", 1f);
        audio.SFXHendrix = new AudioClip("hendrix", 1f);
        audio.SFXWoman = new AudioClip("woman", 1f);
        audio.SFXHipster = new AudioClip("hipster", 1f);
        audio.SFXMistake = new AudioClip("mistake", 1f);
        audio.SFXBoo = new[] { new AudioClip("boo", 1f), new AudioClip("boo2", 1f) };

        var player = Make<Player>("Player");
        var manager = Make<GameManager>("GameManager");
        manager.SequenceTimer = 10;
        manager.TextTime = Make<Text>("Time");
        // Twelve key labels; Screen prints them in groups of three.
        manager.KeyTexts = Enumerable.Range(1, 12).Select(i => Make<TextMesh>("Key " + i)).ToArray();
        manager.PlayMusic = true;
        manager.music = new AudioClip("song", 30f);
        manager.mPlayer = player;

        var scoreText = Make<Text>("Score");
        scoreText.text = "0";
        player.mAudioManager = audio;
        player.mGameManager = manager;
        // Score lives on the score Text's object, so mScore.GetComponent<Text>() reads the score
        // string that Screen and the tests check.
        player.mScore = scoreText.gameObject.AddComponent<Score>();
        player.mScore.mMyMultiplication = Make<Text>("Multiplier");
        player.mBarScore = Make<Bar>("Bar");
        player.mBarScore.transform.localPosition = new Vector3(-5.8f, 0f, 0f);
        // The bar starts at zero width along x; Screen prints this x scale.
        player.mBarScore.transform.localScale = new Vector3(0f, 0.82f, 1f);
        // The lights are children of the player and start inactive; Screen shows each one as *
        // when active and - when not.
        player.mLights = Enumerable.Range(1, 4).Select(i => Make<Lights>("Light " + i, player.transform).gameObject).ToArray();
        foreach (var light in player.mLights)
            light.SetActive(false);
        // Names run from "Band (1)" to "Band (4)", so index 6 of the name is the digit that Screen
        // prints.
        player.mBand = Enumerable.Range(1, 4).Select(i => new GameObject($"Band ({i})").transform).ToArray();
        for (int i = 0; i < 4; i++)
        {
            // Slots x = -3, -1, 1, 3 for i = 0 to 3.
            player.mBand[i].position = new Vector3(2f * i - 3f, 0f, 0f);
            Make<Animator>("Musician", player.mBand[i]).gameObject.AddComponent<AnimationMusician>();
        }
        player.mPointOfTrade = new GameObject("Point of trade").transform;
        player.mPointOfTrade.position = new Vector3(0f, -2f, 0f);
        // The two materials are shared by all twelve audience members, so a cheering count
        // compares each renderer's material by reference with mILikeIt.
        var calm = new Material { name = "default" };
        var cheering = new Material { name = "cheering" };
        player.mAudience = Enumerable.Range(1, 12).Select(i => Make<Audience>("Audience " + i)).ToArray();
        foreach (var audience in player.mAudience)
        {
            audience.gameObject.AddComponent<MeshRenderer>().material = calm;
            audience.mDefault = calm;
            audience.mILikeIt = cheering;
            audience.mPlayer = player;
        }

        var timing = Make<CharAnimationTiming>("Animation timing");
        // Animators in band order, one per band member.
        timing.charAnimations = player.mBand.Select(b => b.GetComponentInChildren<Animator>()).ToArray();
        // Twelve rows of 20 children, each with an Animator and a SpriteRenderer: 240 crowd
        // members in all.
        timing.dummy = Enumerable.Range(1, 12).Select(i => Make<FixAudienceColor>("Crowd row " + i)).ToArray();
        foreach (var row in timing.dummy)
            for (int i = 0; i < 20; i++)
                Make<Animator>("Crowd member", row.transform).gameObject.AddComponent<SpriteRenderer>();
        Make<Victor_Player>("Wave");
    }

    /// <summary>One line of what the screen shows.</summary>
    public static string Screen()
    {
        // A scene load clears every object, so a Title is found only while the title scene is
        // loaded.
        var title = Object.FindObjectOfType<Title>();
        if (title != null)
            return "title: press " + (title.press.enabled ? "shown" : "hidden");
        var manager = Object.FindObjectOfType<GameManager>();
        var player = manager.mPlayer;
        // A space goes before indexes 3, 6 and 9, which gives "QWE ASD UIO JKL" at the start; the
        // labels are all reported hidden when the first one is inactive.
        var keys = manager.KeyTexts[0].gameObject.activeSelf
            ? string.Concat(manager.KeyTexts.Select((k, i) => (i % 3 == 0 && i > 0 ? " " : "") + k.text)) : "hidden";
        var lights = string.Concat(player.mLights.Select(l => l.activeSelf ? '*' : '-'));
        var cheering = player.mAudience.Count(a => a.GetComponent<MeshRenderer>().material == a.mILikeIt);
        // Band members are sorted from left to right by x and printed as their digits, so "1234"
        // is the starting order.
        var band = string.Concat(player.mBand.OrderBy(b => b.position.x).Select(b => b.name[6]));
        return $"{manager.TextTime.text} | keys {keys} | score {player.mScore.GetComponent<Text>().text} " +
            $"{player.mScore.mMyMultiplication.text} | bar {player.mBarScore.transform.localScale.x:0.00} | " +
            $"lights {lights} | cheering {cheering} | band {band}";
    }
}
