using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("StubEngine")]
    public class PackagesTests
    {
        // A gun shell flies its three-point spline from muzzle to target and reports the end.
        [Fact]
        public void ShellFliesItsSplineToTheTarget()
        {
            using var game = new TestGame(steam: true);
            var held = new GameObject("World");
            held.SetActive(false);
            var world = held.AddComponent<World>();
            world.MapStrategic = held.AddComponent<MapStrategic>();

            var shellObject = new GameObject("Shell");
            shellObject.AddComponent<SplineComputer>();
            shellObject.AddComponent<SplineFollower>();
            shellObject.AddComponent<TrailRenderer>();
            var bullet = shellObject.AddComponent<MeshRenderer>();
            var shell = shellObject.AddComponent<ShellFollowLine>();
            shell.Bullet = bullet;

            var muzzle = new Vector3(0, 2, 0);
            var target = new Vector3(30, 0, 10);
            shell.FlyToTarget(0.1f, world, Types.AnimateDamageType.MainGun, null, muzzle, target, 0f, null, 75, Types.ActionType.Fire_AP,
                new DisplayContainer(new List<DisplayContainer>(), world));
            for (int i = 0; i < 300 && Vector3.Distance(shellObject.transform.position, target) > 0.01f; i++) StubEngine.RunFrame();
            Assert.True(Vector3.Distance(shellObject.transform.position, target) <= 0.01f);
            Assert.False(bullet.enabled);
        }
    }
}
