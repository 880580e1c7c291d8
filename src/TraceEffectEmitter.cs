/*
 * Spawns copies of emitObject along the object's path in FixedUpdate, every wayPerEmission units
 * travelled, every timePerEmission seconds, or both. Each mode carries its leftover distance or
 * time between steps. It places emissions by linear interpolation between the previous and current
 * positions, so spacing stays even at any speed. Emissions go through ObjectPoolController when
 * the prefab has a PoolableObject component. Disabling emission or clearing emitObject resets the
 * accumulated state.
 */
using System;
using UnityEngine;

[AddComponentMenu("TordeRel/Gfx/TraceEffectEmitter")]
public class TraceEffectEmitter : MonoBehaviour {
    public GameObject emitObject;

    public float wayPerEmission; // The way wich has to be walked for one emission.
    public float timePerEmission; // The time period for one emission.

    public bool transformPosition = false;

    public bool emissionEnabled = true;
    public Vector3 emitPosition = new Vector3(0, 0, 0);

    protected float _wayTravelledSinceLastEmission; 
    protected float _timeSinceLastEmission;
    protected Vector3 _lastPosition; // The position where the transform was in the last emission.
    private bool _isEmitObjectPoolable;

    public void Reset() {
        _wayTravelledSinceLastEmission = 0;
        _timeSinceLastEmission = 0; // Zeitabstand seit der letzten Emission.
        _lastPosition = transform.position;
    }

    public void Emit(Vector3 position) {
        Quaternion rotation = Quaternion.identity;

        Vector3 posOffset;
        if (transformPosition) {
            // MultiplyVector rotates and scales emitPosition into world space but ignores the
            // matrix translation, which position already supplies.
            posOffset = transform.localToWorldMatrix.MultiplyVector(emitPosition);
        } else {
            posOffset = emitPosition;
        }
        position += posOffset;

        if (_isEmitObjectPoolable) {
            ObjectPoolController.Instantiate(emitObject, position, rotation);
        } else {
            GameObject.Instantiate(emitObject, position, rotation);
        }
    }

    void Awake() {
        if (emitObject) {
            // Decided once in Awake, so assigning a different emitObject later keeps the earlier
            // pool choice.
            _isEmitObjectPoolable = emitObject.GetComponent(typeof(PoolableObject)) != null;
        } else {
            _isEmitObjectPoolable = false;
        }
    }

    // Use this for initialization
    void Start() {
        Reset();
    }

    void FixedUpdate () {
        if (emissionEnabled && (emitObject != null)) {
            _EmitPerWay();
            _EmitPerTime();
            // Updated only after both modes ran, because each interpolates from the previous
            // step's position.
            _lastPosition = transform.position;
        } else {
            // While disabled, the counters restart and the last position follows the object, so
            // re-enabling does not fill in the distance moved meanwhile.
            Reset();
        }
    }
    
    protected void _EmitPerTime() {
        if (timePerEmission <= 0) {
            return;
        }
        
        float elapsedTime = Time.fixedDeltaTime;

        // Returning here avoids dividing by a zero step when computing t.
        if (elapsedTime == 0) {
            return;
        }

        int emission;
        Vector3 currentPosition = transform.position;
        Vector3 movedDistance = currentPosition - _lastPosition;

        // Example: timePerEmission 0.05, fixedDeltaTime 0.02 and 0.04 carried give floor(0.06 /
        // 0.05) = 1 emission at 0.01 into the step. That is t = 0.5, and 0.01 is carried on.
        int numberOfEmissions = Mathf.FloorToInt(
                    (_timeSinceLastEmission + elapsedTime) / timePerEmission
                );
        // Starting at minus the carried time measures each emission time from the start of this
        // step.
        float currentEmitTime = -_timeSinceLastEmission;

        for (emission = 0; emission < numberOfEmissions; emission++) {
            currentEmitTime += timePerEmission;
            float t = currentEmitTime / elapsedTime;
            Emit(_lastPosition + movedDistance * t);
        }

        _timeSinceLastEmission -= numberOfEmissions * timePerEmission;
        _timeSinceLastEmission += elapsedTime; 
    }
  
    protected void _EmitPerWay() {
        if (wayPerEmission <= 0) {
            return;
        }
    
        int emission;
        Vector3 currentPosition = transform.position;
        Vector3 distanceMovedVec = currentPosition - _lastPosition;
        float distanceMoved = distanceMovedVec.magnitude;
        
        // Standing still returns early, which also avoids dividing by a zero distance below.
        if (distanceMoved == 0) {
            return;
        }
    
        // Example: wayPerEmission 1, 0.4 carried and 2.5 moved give floor(2.9) = 2 emissions, at
        // 0.6 and 1.6 along the move (t = 0.24 and 0.64). 0.9 is carried on.
        int numberOfEmissions = Mathf.FloorToInt(
            (_wayTravelledSinceLastEmission + distanceMoved) / wayPerEmission
        );
        float currentEmitWay = -_wayTravelledSinceLastEmission;
    
        for (emission = 0; emission < numberOfEmissions; emission++) {
            currentEmitWay += wayPerEmission;
            float t = currentEmitWay / distanceMoved;
            Emit(_lastPosition + distanceMovedVec * t);
        }
        
        _wayTravelledSinceLastEmission -= numberOfEmissions * wayPerEmission;
        _wayTravelledSinceLastEmission += distanceMoved; 
    }
}
