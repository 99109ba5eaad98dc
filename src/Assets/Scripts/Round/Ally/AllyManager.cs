/*
 * Declares an empty MonoBehaviour that implements IAllyManager and adds no fields or methods of
 * its own.
 */
using Brarorix.Concept.Common.TestHelpers;
using Brarorix.Concept.Round.MovementAssistant;
using Brarorix.Injectro.Test.Integration;
using NSubstitute;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.Serialization;

namespace Brarorix.Concept.Round.Ally
{
	public class AllyManager : MonoBehaviour, IAllyManager 
	{
		
	}
}
