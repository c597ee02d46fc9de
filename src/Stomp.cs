/*
 * Produces a stomp attack: a row of columns spawned from Resources that rise out of the ground in
 * front of the sprite. StartStomp launches one coroutine that staggers _maxColumnCount column
 * spawns by _spawnColumnTimeDifference. Each column runs its own coroutine that moves it upward
 * and destroys it after _columnLifeTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Stomp : MonoBehaviour
{
    private SpriteRenderer _spriteRenderer;

    [SerializeField] private float _spawnColumnTimeDifference = 0.3f;
    [SerializeField] private float _columnLifeTime; 
    [SerializeField] private int _maxColumnCount;

    [SerializeField] private float _columnSpeed = 1;
    [SerializeField] private float _distanceBetweenColumns;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void StartStomp()
    {
        StartCoroutine(StartStompCoro());
    }

    private IEnumerator StartStompCoro()
    {
        for(int i = 0; i < _maxColumnCount; i++)
        {
            // Each column gets its own coroutine so the columns rise at the same time, while only
            // their starts are staggered.
            StartCoroutine(CreateColumn(i));
            yield return new WaitForSeconds(_spawnColumnTimeDifference);
        }
    }

    private IEnumerator CreateColumn(int columnIndex)
    {
        GameObject newColumn = Instantiate(Resources.Load<GameObject>("StompColumn"));

        // Column i sits (i + 1) spacings out in the facing direction. With a spacing of 1.5,
        // column 0 is 1.5 units away and column 2 is 4.5 units away. Its top starts half a unit
        // below this object's origin, hidden beneath it.
        newColumn.transform.position = new Vector2(transform.position.x + (_spriteRenderer.flipX ? -_distanceBetweenColumns * (columnIndex + 1) : _distanceBetweenColumns * (columnIndex + 1)), transform.position.y - 0.5f - newColumn.transform.localScale.y / 2);

        float curTime = 0;

        while (curTime < _columnLifeTime)
        {
            // The rise target is recomputed from this object's current position each frame. It
            // stops one column height above the origin, and the speed caps the movement per frame.
            newColumn.transform.position = Vector2.MoveTowards(newColumn.transform.position, new Vector2(newColumn.transform.position.x, transform.position.y + newColumn.transform.localScale.y), Time.deltaTime * _columnSpeed);
            curTime += Time.deltaTime;
            // The lifetime counts frame time, so the column exists for roughly _columnLifeTime
            // seconds whether or not it reached its target.
            yield return new WaitForSeconds(0);
        }

        Destroy(newColumn);
    }

    private void StopStomp()
    {

    }
}
