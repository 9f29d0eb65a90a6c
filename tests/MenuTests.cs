using UnityEngine;
using Xunit;

public class MenuTests : Scene
{
	[Fact]
	public void SliderLabelsShowTheirValues()
	{
		UnityEngine.UI.Text drive = null, gear = null;
		Host.Build(() => {
			drive = Add<UnityEngine.UI.Text>(Go("Drive"));
			Add<SliderTextShowText>(drive.gameObject, s => s.type = SliderTextShowText.Type.DrivingType);
			gear = Add<UnityEngine.UI.Text>(Go("Gear"));
			Add<SliderTextShowText>(gear.gameObject);
		});
		Host.Frame();
		drive.gameObject.SendMessage("ShowValue", 2f);
		Assert.Equal("RWD", drive.text);
		drive.gameObject.SendMessage("ShowValue", 3.7f);
		Assert.Equal("AWD", drive.text);
		drive.gameObject.SendMessage("ShowValue", 4f);
		Assert.Equal("AWD", drive.text);
		gear.gameObject.SendMessage("ShowValue", 1f);
		Assert.Equal("AUTO", gear.text);
		gear.gameObject.SendMessage("ShowValue", 3f);
		Assert.Equal("AUTO", gear.text);
	}
}
