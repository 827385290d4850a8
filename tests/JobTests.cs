using UnityEngine;
using Xunit;

public class JobTests : Game
{
    [Fact]
    public void CarsHoverAndDrive()
    {
        Play();
        Host.Run(3);
        var car = PlayerCarController.Instance.playerCar;
        Assert.InRange(car.transform.position.y, 1.2f, 1.6f);
        Assert.True(car.transform.position.z > 5);
    }
}
