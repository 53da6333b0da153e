/*
 * Exercises two example scripts outside any scene. The first is a wheel controller that spins its
 * Rigidbody while the up arrow is held and writes a clamped motion amount into a renderer's
 * material. The second is MaterialFactory, which caches one material per shader name until it is
 * disposed. Each test calls EngineLoop.Reset first so that no state from earlier tests carries
 * over.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

// No scene holds these two scripts, so each is driven on its own.
public class ExampleTests
{
    [Fact]
    public void HeldUpArrowSpinsTheWheelAndClampsTheMotionAmount()
    {
        EngineLoop.Reset();
        var wheel = new GameObject("Wheel");
        var body = wheel.AddComponent<Rigidbody>();
        var renderer = new GameObject("MotionVectors").AddComponent<Renderer>();
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 50f;
        controller.motionVectorRenderer = renderer;
        int motionAmount = Shader.PropertyToID("_MotionAmount");

        Input.SetKey(KeyCode.UpArrow, true);
        // After 0.1 s the spin has begun and the motion amount is somewhere between zero and its
        // cap.
        EngineLoop.Run(0.1f);

        Assert.True(body.angularVelocity.x < 0);
        float early = renderer.material.GetFloat(motionAmount);
        Assert.True(early > 0 && early < 0.25f, "early motion amount " + early);

        EngineLoop.Run(3f);

        // Three more seconds is long enough for the spin to settle at -100 on x and for the motion
        // amount to sit at its 0.25 cap.
        Assert.Equal(-100f, body.angularVelocity.x, 2);
        Assert.Equal(0.25f, renderer.material.GetFloat(motionAmount));
    }

    [Fact]
    public void MaterialFactoryCachesOneMaterialPerShaderUntilDisposed()
    {
        EngineLoop.Reset();
        // The shader has to exist before Get asks for it by name; an unknown name throws, as
        // checked below.
        var shader = new Shader("Hidden/Post FX/Bloom");
        var factory = new MaterialFactory();

        Material bloom = factory.Get("Hidden/Post FX/Bloom");

        Assert.Same(bloom, factory.Get("Hidden/Post FX/Bloom"));
        Assert.Same(shader, bloom.shader);
        // The material name is "PostFX - " followed by the last segment of the shader path.
        Assert.Equal("PostFX - Bloom", bloom.name);
        Assert.Equal(HideFlags.DontSave, bloom.hideFlags);
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Post FX/Missing"));

        factory.Dispose();

        // Dispose destroys the cached material, and Unity's overloaded == then reports the
        // surviving reference as null.
        Assert.True(bloom == null);
        // Dispose also empties the cache, so the next Get builds a new material.
        Assert.NotSame(bloom, factory.Get("Hidden/Post FX/Bloom"));
    }
}
