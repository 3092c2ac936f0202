/*
 * Tests a run's traffic: cars spawning at free points on a timer, a car driving its path and going
 * back to the pool, tap boosts, scores and coins for passing cars, crashes, and braking behind a
 * car ahead. The helpers either let CarsGreate spawn cars frame by frame or take cars straight
 * from its pool and start them at a chosen point. The second way lets a test set exact positions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
    /// <summary>
    /// Steps 60-per-second frames until seconds have passed and counts the cars that were inactive
    /// before a frame and active after it. Spawns(0.4f) steps about 24 frames; the exact count
    /// depends on float rounding of the running sum.
    /// </summary>
    static int Spawns(float seconds)
    {
        int spawns = 0;
        for (float t = 0; t < seconds; t += 1 / 60f)
        {
            Car[] parked = CarsGreate.instance.allCars.Where(c => !c.gameObject.activeSelf).ToArray();
            Engine.Frame();
            spawns += parked.Count(c => c.gameObject.activeSelf);
        }
        return spawns;
    }

    // Lets CarsGreate spawn one car, then stops it spawning more.
    static Car SpawnOne()
    {
        CarsGreate.instance.enabled = true;
        Car[] parked = CarsGreate.instance.allCars.Where(c => !c.gameObject.activeSelf).ToArray();
        Play.Until(() => parked.Any(c => c.gameObject.activeSelf), 10);
        CarsGreate.instance.enabled = false;
        return parked.Single(c => c.gameObject.activeSelf);
    }

    /// <summary>
    /// Takes the first pooled car and starts it at the point without waiting for the spawn timer.
    /// The position is set after CarStart, so the caller's position replaces wherever CarStart
    /// placed the car.
    /// </summary>
    static Car Place(int point, Vector3 position)
    {
        Car car = CarsGreate.instance.carPool[0];
        CarsGreate.instance.carPool.RemoveAt(0);
        car.CarStart(Points.instance.points[point]);
        car.transform.position = position;
        return car;
    }

    static void Tap(Vector3 world)
    {
        // Projects a world point to the screen and touches down and up at the same pixel, giving a
        // tap with no drag.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Play.Touch(screen, screen);
    }

    [Fact]
    public void WhilePlayingCarsSpawnAtFreePointsAtTheInterval()
    {
        Play.Scene();
        // Before Play is pressed, nothing spawns for five seconds.
        Assert.Equal(0, Spawns(5));

        GameScene.PressPlay();
        GameScene.PlayCountdown();
        // After the countdown no car spawns for 3.3 seconds, then exactly one within the next 0.4,
        // so the first spawn falls between those times.
        Assert.Equal(0, Spawns(3.3f));
        Assert.Equal(1, Spawns(0.4f));
        Assert.Single(Points.instance.points, p => p.busy);

        Engine.Run(2);
        foreach (Points.Point point in Points.instance.points)
        {
            // With every point busy, no car spawns for eight seconds; after Default, one spawn
            // follows within 3.5 seconds.
            point.busy = true;
        }
        Assert.Equal(0, Spawns(8));
        Points.instance.Default();
        Assert.Equal(1, Spawns(3.5f));
    }

    [Fact]
    public void ASpawnedCarDrivesItsPathInOrderFreesItsPointAndReturnsToThePool()
    {
        Play.Run();
        Car car = SpawnOne();
        Points.Point point = Points.instance.points.Single(p => p.busy);
        Vector3 start = point.startPoint.position;
        Transform[] targets = point.path.target;
        int reached = 0;
        float freedAt = 0;
        // The 60-second game clock ends the loop if the car never parks.
        while (car.gameObject.activeSelf && Time.time < 60)
        {
            Engine.Frame();
            // Targets count only in order: the next one is tested only after every earlier one was
            // passed within 3 units.
            if (reached < targets.Length && Vector3.Distance(car.transform.position, targets[reached].position) < 3)
            {
                reached++;
            }
            // Records how far from its start the car was when its point stopped being busy; the
            // test expects 8 to 8.5 units.
            if (freedAt == 0 && !point.busy)
            {
                freedAt = Vector3.Distance(car.transform.position, start);
            }
        }

        Assert.Equal(3, reached);
        Assert.InRange(freedAt, 8, 8.5f);
        Assert.False(car.gameObject.activeSelf);
        Assert.Contains(car, CarsGreate.instance.carPool);

        // Restarting the returned car shows it comes back in its normal accelerating state.
        car.CarStart(point);
        Engine.Run(0.1f);
        Assert.Equal("Accel standard", car._debug);
    }

    [Fact]
    public void ATapBoostsAVisibleCarOncePerSpawnAndATapOnEmptyRoadNothing()
    {
        Play.Run();
        Car car = SpawnOne();
        Play.Until(() => car.visible, 5);

        // A tap on road away from the car must leave oneForce set and no effect playing.
        Tap(new Vector3(-25, 0, 30));
        Assert.True(car.oneForce);
        Assert.False(car.powerEffect.isPlaying);

        // The first tap on the car spends oneForce and starts the effect and the engine sound; a
        // later tap does nothing, and CarStart grants oneForce again.
        Tap(car.transform.position);
        Assert.False(car.oneForce);
        Assert.True(car.powerEffect.isPlaying);
        Assert.True(UseSound.instance.engineCar.isPlaying);

        car.powerEffect.Stop();
        Tap(car.transform.position);
        Assert.False(car.powerEffect.isPlaying);

        car.CarStart(Points.instance.points[0]);
        Assert.True(car.oneForce);
    }

    [Fact]
    public void APassingCarScoresAndEarnsACoinAndTheFirstNewBestShowsOnce()
    {
        Play.Run();
        Car first = SpawnOne();
        // Waits up to 20 seconds for the first pass; the run score must equal that car's score,
        // one coin must show and the new-best badge must appear.
        Play.Until(() => EncriptValue.GetInt("ScoreMap") > 0, 20);
        Assert.Equal(first.score, EncriptValue.GetInt("ScoreMap"));
        Assert.Equal("1", UI.instance.goldGame.text);
        Assert.True(Menu.instance.newRecord.activeSelf);

        // The badge is hidden by hand, and the second pass in the same run must not show it again.
        Menu.instance.newRecord.SetActive(false);
        Car second = SpawnOne();
        Play.Until(() => EncriptValue.GetInt("ScoreMap") > first.score, 20);
        Assert.Equal(first.score + second.score, EncriptValue.GetInt("ScoreMap"));
        Assert.Equal("2", UI.instance.goldGame.text);
        Assert.False(Menu.instance.newRecord.activeSelf);
    }

    [Fact]
    public void TwoVisibleCarsCollidingEndTheRunWhileACarNotYetVisibleGoesBackToThePool()
    {
        Play.Run();
        // Spawning is off, so no spawned car joins the placed ones.
        CarsGreate.instance.enabled = false;
        // Two cars placed 2 units apart at a start point overlap before either is visible; the
        // hidden one must go back to the pool and the run must go on.
        Car hidden = Place(2, Points.instance.points[2].startPoint.position);
        Car other = Place(3, Points.instance.points[2].startPoint.position + Vector3.up * 2);
        Engine.Frame();
        Assert.False(hidden.gameObject.activeSelf);
        Assert.Contains(hidden, CarsGreate.instance.carPool);
        Assert.True(Menu.PlayGame);

        Car a = Place(0, Points.instance.points[0].startPoint.position);
        Car b = Place(1, Points.instance.points[1].startPoint.position);
        // Once both cars are visible, b is moved beside a so that the next frame collides them,
        // ending the run and saving the record of 4 and the one coin.
        Play.Until(() => a.visible && b.visible, 5);
        Score.instance.ScorePlus(4);
        Score.instance.GoldPlus();
        b.transform.position = a.transform.position + Vector3.right * 2;
        Engine.Frame();

        Assert.False(Menu.PlayGame);
        Assert.True(a.crash && b.crash);
        Assert.True(a.explosion.activeSelf);
        Assert.True(Menu.instance.panelGameOver.activeSelf);
        Assert.Equal(4, PlayerSave.GetInt(Score.instance.nameMapGame));
        Assert.Equal(1, PlayerSave.GetInt("Gold"));
    }

    [Fact]
    public void ACarBrakesBehindACarOnItsPathButNotBehindOneOnAnotherPath()
    {
        Play.Scene();
        Transform start0 = Points.instance.points[0].startPoint;
        Transform start2 = Points.instance.points[2].startPoint;
        // Each pair puts a second car 8 units ahead along the start point's forward; point 0's
        // pair shares a path, while points 2 and 3 are expected to differ, so only behind brakes.
        Car behind = Place(0, start0.position);
        Place(0, start0.position + start0.forward * 8);
        Car free = Place(2, start2.position);
        Place(3, start2.position + start2.forward * 8);
        Engine.Run(0.1f);

        Assert.Equal("brake distance to car", behind._debug);
        // The first wheel's brakeTorque shows the brake is really applied, not just named in the
        // debug label.
        Assert.True(behind.WheelColliders[0].brakeTorque > 0);
        Assert.Equal("Accel standard", free._debug);
        Assert.Equal(0, free.WheelColliders[0].brakeTorque);
    }
}
