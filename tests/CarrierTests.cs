using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The carrier name query completes through the device and the debug display shows the name.
public class CarrierTests : GameTest
{
	[Fact]
	public void CarrierNameReachesTheDisplay()
	{
		// As in a scene: the display is linked to a CarrierGet object of its own.
		var display = EngineHost.CreateSceneObject("Carrier", typeof(CarrierTest)).GetComponent<CarrierTest>();

		EngineHost.Frames(3);

		Assert.Equal("Android", display.carrierName.text);
	}
}
