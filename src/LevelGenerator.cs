using UnityEngine;

public class LevelGenerator {
}
