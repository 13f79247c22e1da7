/*
 * Runs the game's jobs in order on one GameScene and prints what each produced, for a person to
 * read rather than to assert. Time moves only when the code calls scene.Wait, scene.Aim or
 * scene.Click, each of which runs Host frames, so every printed value reflects just the frames run
 * before it. The steps share one log and one scene: the flags read in steps 3 and 4 come from the
 * Reset at the start of step 3, and the count shown in step 6 is whatever onHitApple collected in
 * the steps before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then walks through every job, printing what each one did.
/// </summary>
public class Program {
    static void Main()
    {
        GameScene scene = new GameScene();
        LogControl log = scene.log;

        Console.WriteLine("1. Round");
        log.Reset(90f, 1);
        Console.WriteLine("  obstacles in slots " + Slots(log.obstaclesFlag) + "; apples in slots " + Slots(log.applesFlag));

        Console.WriteLine("2. Spin at " + log.SPIN_SPEED + " degrees a second");
        log.Run();
        // Each pass waits half a second, about 30 frames of FRAME, so the printed angles show how
        // far the log turned between readings.
        for (int i = 0; i < 3; i++)
        {
            scene.Wait(0.5f);
            Console.WriteLine("  angle " + log.transform.localEulerAngles.z.ToString("0"));
        }
        log.Stop(true);
        // The wait lets frames run after Stop, so the printed renderer state is the one left once
        // those frames have passed.
        scene.Wait(0.2f);
        Console.WriteLine("  stopped: angle " + log.transform.localEulerAngles.z + ", particles playing " + log.particles[0].isPlaying + ", log shown " + log.renderer.enabled);

        Console.WriteLine("3. Shots");
        log.Reset(90f, 1);
        log.Run();
        ArrowControl a0 = Shoot(scene, 30f);
        // Aimed 5 degrees past a0; Shoot prints whether AttachArrow took it.
        ArrowControl a1 = Shoot(scene, 35f);
        log.DropLastArrow();
        Console.WriteLine("  DropLastArrow: a0 broken " + !a0.gameObject.activeSelf + ", a1 broken " + !a1.gameObject.activeSelf + ", bursts " + GameScene.Count("BrokenParticle(Clone)"));
        // IndexOf gives the first obstacle slot; SlotAngle turns it into an angle, so slot 2 gives
        // (540 - 120) % 360 = 60, and the shot goes at 65.
        int obstacle = log.obstaclesFlag.IndexOf(true);
        Shoot(scene, GameScene.SlotAngle(obstacle) + 5f);
        log.DropLastArrow();
        // Waiting just over a second shows whether the bursts counted above outlived that second.
        scene.Wait(1.1f);
        Console.WriteLine("  after 1 s: bursts " + GameScene.Count("BrokenParticle(Clone)"));

        Console.WriteLine("4. Apple");
        int apple = log.applesFlag.IndexOf(true);
        Shoot(scene, GameScene.SlotAngle(apple) + 5f);
        Console.WriteLine("  apple shown " + log.apples[apple].GetComponent<SpriteRenderer>().enabled + ", bursts " + GameScene.Count("appleParticle(Clone)"));
        scene.Wait(1.1f);
        Console.WriteLine("  after 1 s: bursts " + GameScene.Count("appleParticle(Clone)"));

        Console.WriteLine("5. Break");
        // An arrow is stuck first so that BreakLogs has one to drop, and its fall can be printed
        // in the loop below.
        ArrowControl a2 = Shoot(scene, 270f);
        log.BreakLogs(() => Console.WriteLine("  BreakLogs called back"));
        for (int i = 0; i < 2; i++)
        {
            scene.Wait(0.25f);
            Console.WriteLine("  arrow " + a2.state + " at " + a2.transform.position + ", log shown " + log.renderer.enabled);
        }
        log.Reset(90f, 2);
        // One frame is needed because Host drops destroyed objects from its list only at the end
        // of a frame, and Count reads that list.
        scene.Wait(GameScene.FRAME);
        Console.WriteLine("  next round: arrows left in the scene " + GameScene.Count("arrow"));

        Console.WriteLine("6. Floating number");
        // The value is the number of apples that onHitApple recorded in steps 4 and 5.
        TextAppear number = scene.ShowNumber(scene.applesHit.Count);
        scene.Wait(0.5f);
        Console.WriteLine("  \"" + number.GetComponent<TextMesh>().text + "\" at " + number.transform.localPosition + ", alpha " + number.GetComponent<TextMesh>().color.a.ToString("0.00"));
        scene.Wait(0.6f);
        Console.WriteLine("  after 1 s: still in the scene " + Host.objects.Contains(number.gameObject));

        Console.WriteLine("7. Popup");
        Popup(scene, "Stage 1 Clear");
        Console.WriteLine("8. Popup menu");
        GameObject[] buttons = scene.popup.buttons;
        // Each click comes half a second after the last, once the ribbon has slid in: buttons[1]
        // first, then buttons[0].
        Popup(scene, "Best " + BoardControl.Instance.Best, buttons[1], buttons[0]);
        Console.WriteLine("9. Popup with a video");
        // Two game-over popups: the first clicks the reward object, the second clicks the ribbon
        // itself.
        Popup(scene, "Game Over!", scene.popup.rewardObj);
        Popup(scene, "Game Over!", scene.popup.gameObject);
    }
    static string Slots(List<bool> flags)
    {
        // Lists the indexes 0 to 5 whose flag is true; flags true at 1 and 4 give "1,4". The list
        // must hold at least six flags.
        return string.Join(",", Enumerable.Range(0, 6).Where(i => flags[i]));
    }
    static ArrowControl Shoot(GameScene scene, float angle)
    {
        ArrowControl arrow = scene.Aim(angle);
        bool landed = scene.log.AttachArrow(arrow);
        Console.WriteLine("  shot at " + angle + " degrees: " + (landed ? "landed" : "failed"));
        return arrow;
    }
    static void Popup(GameScene scene, string txt, params GameObject[] clicks)
    {
        bool? done = scene.Popup(txt, clicks);
        // Every click must be a GameObject here, as each one's name is read.
        string clicked = string.Join(", ", clicks.Select(c => c.name));
        // Newlines in the popup text are replaced so each result prints on one line.
        Console.WriteLine("  \"" + scene.popup.text.text.Replace("\n", " ") + "\", clicked [" + clicked + "]: onDone(" + done + ")");
    }
}
