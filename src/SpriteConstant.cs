/*
 * Shared sprite assets assigned in the Inspector and reached through a static Instance set in
 * Start. The reference is null before this component's Start has run.
 */
using UnityEngine;

public class SpriteConstant : MonoBehaviour {

    public static SpriteConstant Instance;

    public Sprite DotBlue;

    public Sprite DotGreen;

    public Sprite DotPink;

    public Sprite DotPurple;

    public Sprite DefaultPacman;

    public Sprite DefaultPacmanGummy;

    public Sprite[] LightFruits;

    public Sprite GhostIjike;

    public Sprite MelonRed;

    void Start() {
        Instance = this;
    }
}
