/*
 * Round-trip test of the IJSONSerializer from the loaded scene's context. It serializes an int, a
 * float, a string, an int array, a string list and a small nested class, deserializes each back to
 * its own type, and asserts that the values match. It also checks that the untyped Deserialize
 * result casts back to the original int.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;
using Brarorix.Injectro.Test.Integration;
using Brarorix.Concept.Global.LoadScene;

namespace Brarorix.Concept.Global.Test
{
	public class JSONSerializerTest : BaseLoadSceneForTest
	{
		protected override string SceneName
		{
			get { return "JSONSerializerTestScene"; }
		}

		[UnityTest]
		public IEnumerator Serialization_works_properly()
		{
			yield return LoadScene();
			IJSONSerializer serializer = context.GetBean<IJSONSerializer>();

			int testInt = 256;
			float testFloat = 3.14159f;
			string testString = "Nothing personal, just serialization...";
			int[] testArray = new[] {10, 25, 95, 132472};
			string[] input = new[] {"one", "Two", "ABRA", "kadabra"};
			// The capacity of 10 is unrelated to the four items; the list comparison looks only at
			// elements.
			List<string> testList = new List<string>(10);
			testList.AddRange(input);
			var testPrimitive = new SerializerTestPrimitive(10, "Pepper");

			string serializedInt = serializer.Serialize(testInt);
			string serializedFloat = serializer.Serialize(testFloat);
			string serializedString = serializer.Serialize(testString);
			string serializedArray = serializer.Serialize(testArray);
			string serializedList = serializer.Serialize(testList);
			string serializedPrimitive = serializer.Serialize(testPrimitive);

			int deserializedInt = serializer.Deserialize<int>(serializedInt);
			// Passes only if the untyped path yields a boxed int that the cast accepts.
			var deserializedCastedInt = (int)serializer.Deserialize(serializedInt);
			float deserializedFloat = serializer.Deserialize<float>(serializedFloat);
			string deserializedString = serializer.Deserialize<string>(serializedString);
			int[] deserializedArray = serializer.Deserialize<int[]>(serializedArray);
			var deserializedList = serializer.Deserialize<List<string>>(serializedList);
			SerializerTestPrimitive deserializedPrimitive = serializer.Deserialize<SerializerTestPrimitive>(serializedPrimitive);

			Assert.That(deserializedInt, Is.EqualTo(testInt));
			Assert.That(deserializedCastedInt, Is.EqualTo(testInt));
			// The float is compared exactly, so the JSON text must keep enough digits for 3.14159f
			// to parse back to the identical value.
			Assert.That(deserializedFloat, Is.EqualTo(testFloat));
			Assert.That(deserializedString, Is.EqualTo(testString));

			// NUnit compares arrays element by element; the indexed check confirms order is kept.
			Assert.That(deserializedArray, Is.EqualTo(testArray));
			Assert.That(deserializedArray[1], Is.EqualTo(25));

			Assert.That(deserializedList, Is.EqualTo(testList));
			Assert.That(deserializedList[2], Is.EqualTo("ABRA"));

			Assert.That(deserializedPrimitive.Index, Is.EqualTo(testPrimitive.Index));
			Assert.That(deserializedPrimitive.Name, Is.EqualTo(testPrimitive.Name));

			yield return null;
		}

		/// <summary>
		/// Nested test type whose two public fields are written and then compared after the round
		/// trip.
		/// </summary>
		private class SerializerTestPrimitive
		{
			public int Index;
			public string Name;

			public SerializerTestPrimitive()
			{
			}

			public SerializerTestPrimitive(int index, string name)
			{
				Index = index;
				Name = name;
			}
		}
	}
}
