// Stand-in for the Java side of the Unity Android player, com.unity3d.player.UnityPlayer (Android is not on these
// machines): UnitySendMessage, by which a Java plugin answers the game. As on a device, the message is queued and
// delivered on the main thread on a later frame: GameObject.Find(gameObjectName), then SendMessage(methodName,
// message). A message still queued when the player is reset is dropped with the player.
using System.Collections.Generic;
using UnityEngine;

namespace com.unity3d.player
{
    internal static class UnityPlayer
    {
        private static readonly List<Message> Queue = new List<Message>();

        static UnityPlayer()
        {
            EngineLoop.EngineUpdate += Deliver;
        }

        public static void UnitySendMessage(string gameObjectName, string methodName, string message)
        {
            lock (Queue)
                Queue.Add(new Message { GameObject = gameObjectName, Method = methodName, Argument = message, Frame = Time.frameCount });
        }

        private static void Deliver()
        {
            List<Message> due = new List<Message>();
            lock (Queue)
            {
                Queue.RemoveAll(queued => queued.Frame > Time.frameCount);
                due.AddRange(Queue.FindAll(queued => queued.Frame < Time.frameCount));
                Queue.RemoveAll(queued => queued.Frame < Time.frameCount);
            }
            foreach (Message message in due)
            {
                GameObject receiver = GameObject.Find(message.GameObject);
                if (receiver == null)
                    Debug.LogError("UnitySendMessage: object " + message.GameObject + " not found!");
                else
                    receiver.SendMessage(message.Method, message.Argument);
            }
        }

        private class Message
        {
            public string GameObject;
            public string Method;
            public string Argument;
            public int Frame;
        }
    }
}
