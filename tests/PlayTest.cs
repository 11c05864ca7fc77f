using System;
using System.IO;
using System.Threading.Tasks;
using GameCreator.Runtime.Common;
using GameCreator.Runtime.VisualScripting;
using UnityEngine;
using Xunit;

// The stand-ins keep static state (scene, time, tweens), so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a fresh play and runs instructions as the example does.
public abstract class PlayTest
{
    protected PlayTest() => PlayMode.Enter();

    protected static Task Start(Instruction instruction, GameObject self = null) => instruction.Schedule(new Args(self));

    protected static int Run(Instruction instruction, GameObject self = null) => PlayMode.RunUntil(Start(instruction, self));

    // What the action wrote to the log.
    protected static string Log(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }

        return log.ToString();
    }
}
