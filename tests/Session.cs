using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts keep static state and the engine stand-in is one per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A game started by the example host, with the scripts' static state as a new process has it; its
// commands are the host's.
public sealed class Session : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    public Session(params string[] commands)
    {
        Global.AllPlayerData.Clear();
        Global.mySelf = null;
        Global.isLeft = Global.isRight = false;
        Global.isMove = true;
        Global.OtherPlayerNum = 0;
        InitSocket._instance = OtherPlayerEnter._instance = false;
        UnityEngine.Random.InitState(7);
        // The tests run on pool threads and wait there; the client's socket callbacks need pool threads too.
        ThreadPool.SetMinThreads(8, 8);
        Console.SetOut(Output);
        Host.Start();
        Run(commands);
    }

    // Entered the game as bob, in its first frames.
    public static Session Playing(params string[] commands)
    {
        return new Session(new[] { "frames 3", "type NameInputField bob", "click EnterGame", "frames 2" }.Concat(commands).ToArray());
    }

    public void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Command(command);
    }

    public static string Label(string path)
    {
        GameObject label = GameObject.Find(path);
        return label.GetComponent<TextMesh>()?.text ?? label.GetComponent<Text>().text;
    }

    public void Dispose()
    {
        Host.Stop();
        Engine.Reset();
        Console.SetOut(console);
    }
}
