/*
 * Desert level backdrop that throws dust puffs and rocks from the spot where the ground is tapped.
 * Awake fills two pools with 20 clones each of the dust and rock templates. HitZone2 takes items
 * from the front of each pool, activates them and starts one coroutine per item. Each coroutine
 * animates its item for a short random lifetime, then adds it back to its pool and deactivates it,
 * so the pools are shared between the tap handler and the coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DesertBackground : LevelBackground
{
    public Transform dust;
    public Transform rock;
    public GameObject animsContainer;

    /// <summary>
    /// Free dust items; an item is absent from this list while its coroutine runs.
    /// </summary>
    private List<Transform> _dust;
    private List<Transform> _rock;


    /// <summary>
    /// Sprite names picked at random for each dust puff and each rock.
    /// </summary>
    private readonly string[] _DUST = new[] {"Dust", "Dust2", "Dust3"};
    private readonly string[] _ROCK = new[] {"Rock"};


    private void Awake()
    {
        base.Awake();
        
        _dust = new List<Transform>();
        _rock = new List<Transform>();

        // Clones sit under the template's parent and at its position, so they share its layer and
        // transform space.
        for (int i = 0; i < 20; ++i)
        {
            Transform trans = Instantiate(dust.gameObject).transform;
            trans.parent = dust.parent;
            trans.position = dust.position;
            _dust.Add(trans);
        }
        for (int i = 0; i < 20; ++i)
        {
            Transform trans = Instantiate(rock.gameObject).transform;
            trans.parent = rock.parent;
            trans.position = rock.position;
            _rock.Add(trans);
        }
    }

    protected override void LoadingComplete()
    {
        GetComponent<Animation>().Play("Desert StartEffect");
    }

    private void HitZone1(tk2dUIItem backgroundItem)
    {
        if (HitBackground(backgroundItem))
        {
        }
    }

    private void HitZone2(tk2dUIItem backgroundItem)
    {
        if (HitBackground(backgroundItem))
        {
            // Converts the touch from screen to world space and keeps the dust template's z, so
            // every particle spawns at the backdrop's depth.
            Vector3 position = _camera.ScreenToWorldPoint(backgroundItem.Touch.position);
            position.z = dust.position.z;

            // Integer Random.Range excludes the upper bound, giving 7 to 9 dust puffs here and 4
            // or 5 rocks below.
            int count = Random.Range(7, 10);
            for (int i = 0; i < count; ++i)
            {
                // An empty pool grows by one fresh clone, so a burst never comes up short.
                if (_dust.Count == 0)
                {
                    Transform trans = Instantiate(dust.gameObject).transform;
                    trans.parent = dust.parent;
                    trans.position = dust.position;
                    _dust.Add(trans);
                }
                
                Transform dustTrans = _dust[0];
                dustTrans.gameObject.SetActive(true);
                dustTrans.GetComponent<tk2dSprite>().SetSprite(_DUST[Random.Range(0, _DUST.Length)]);
                dustTrans.position = position;
                StartCoroutine(DustCoroutine(dustTrans));

                // Removed only after its coroutine has started; the coroutine puts it back when
                // done.
                _dust.RemoveAt(0);
            }

            count = Random.Range(4, 6);
            for (int i = 0; i < count; ++i)
            {
                if (_rock.Count == 0)
                {
                    Transform trans = Instantiate(rock.gameObject).transform;
                    trans.parent = rock.parent;
                    trans.position = rock.position;
                    _rock.Add(trans);
                }
                
                Transform rockTrans = _rock[0];
                rockTrans.gameObject.SetActive(true);
                rockTrans.GetComponent<tk2dSprite>().SetSprite(_ROCK[Random.Range(0, _ROCK.Length)]);
                rockTrans.position = position;
                StartCoroutine(RockCoroutine(rockTrans));

                _rock.RemoveAt(0);
            }

            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LEVEL_SMASH_DIRT, ESOUND_TYPE.FX);
        }
    }

    private IEnumerator DustCoroutine(Transform trans)
    {
        tk2dSprite sprite = trans.GetComponent<tk2dSprite>();
        
        //SPEED
        float startVelocity = Random.Range(1.5f, 2f);
        float endVelocity = Random.Range(0.2f, 0.6f);

        //TIME
        float totalTime = Random.Range(0.4f, 0.5f);
        float time = 0;
        
        //SIZE
        Vector3 startSize = new Vector3(Random.Range(1f, 1.2f), 1, 1);
        Vector3 endSize = new Vector3(Random.Range(0.4f, 0.6f), 1, 1);

        //COLOR
        Color maxColor = sprite.color;
        Color minColor = maxColor;

        Color color = maxColor;
        
        //DIRECTION
        Vector3 direction = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 0.2f), 0);
        
        //ROTATION
        float angularSpeed = Random.Range(-360f, 360f);
        
        direction = direction.normalized;
        maxColor.a = Random.Range(0.6f, 1f);
        minColor.a = Random.Range(0f, 0.2f);
        startSize.y = startSize.x;
        endSize.y = endSize.x;
        
        color = minColor;
        sprite.color = color;
        
        // Starts each puff 0.8 units out along its direction, so the burst opens away from the tap
        // point.
        trans.position += direction * 0.8f;
        trans.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        trans.localScale = startSize;

        while (time < totalTime)
        {
            yield return null;
            time += Time.deltaTime;
            
            //COLOR
            color.a = SystemManager.EaseOutSine(minColor.a, maxColor.a, Mathf.Sin(time * Mathf.PI / totalTime));
            sprite.color = color;
            
            //MOVEMENT
            trans.position += direction * Time.deltaTime * Mathf.Lerp(startVelocity, endVelocity, time / totalTime);
            
            //ROTATION
            trans.Rotate(0, 0, angularSpeed * Time.deltaTime);
            
            //SIZE
            trans.localScale = Vector3.Lerp(startSize, endSize, time / totalTime);
        }
        
        _dust.Add(trans);
        trans.gameObject.SetActive(false);
    }

    private IEnumerator RockCoroutine(Transform trans)
    {
        Renderer renderer = trans.GetComponent<Renderer>();
        // Hidden for a random 0 to 0.05 seconds, so the rocks in one burst appear staggered.
        renderer.enabled = false;

        yield return new WaitForSeconds(Random.Range(0f, 0.05f));
        renderer.enabled = true;

        tk2dSprite sprite = trans.GetComponent<tk2dSprite>();
        
        //SPEED
        float velocity = Random.Range(5f, 6f);

        //ALPHA
        Color startColor = sprite.color;
        Color endColor = startColor;

        //SIZE
        Vector3 size = new Vector3(Random.Range(0.6f, 1f), 1, 1);

        //DIRECTION
        Vector3 direction = new Vector3(Random.Range(-0.4f, 0.4f), Random.Range(0.8f, 1.2f), 0);

        //ROTATION
        float angularSpeed = Random.Range(280f, 360f) * (Random.Range(0, 100) < 50 ? -1 : 1);

        direction = direction.normalized;
        startColor.a = 1;
        endColor.a = 0;
        size.y = size.x;
        
        float time = 0;
        float totalTime = Random.Range(0.5f, 0.7f);
        // Fading begins after two thirds of the lifetime; with totalTime 0.6 it starts at 0.4 and
        // runs over the last 0.2 seconds.
        float fadeTime = totalTime - totalTime / 3;
        
        // The direction is already normalized, so its magnitude is 1 and these are just the
        // horizontal and vertical parts of the launch speed.
        float vCos = velocity * direction.x / direction.magnitude;
        float vSin = velocity * direction.y / direction.magnitude;
        Vector3 startPos = trans.position + direction * 0.6f;
        Vector3 pos = startPos;
        sprite.color = startColor;
        trans.position = pos;
        trans.rotation = Quaternion.Euler(0, 0, Random.Range(0f, 360f));
        trans.localScale = size;

        while (time < totalTime)
        {
            yield return null;
            time += Time.deltaTime;

            if (time > fadeTime)
            {
                sprite.color = Color.Lerp(startColor, endColor, (time - fadeTime) / (totalTime - fadeTime));
            }

            pos.x = startPos.x + time * vCos;
            // Ballistic arc with a gravity of 16 units per second squared: launched straight up at
            // speed 5, the rock peaks at t = 5/16 ≈ 0.31 s, about 0.78 units above its start, then
            // falls.
            pos.y = startPos.y + time * vSin - time * time * 16 / 2;
            
            trans.position = pos;
                            
            //ROTATION
            trans.Rotate(0, 0, angularSpeed * Time.deltaTime);
        }
        
        _rock.Add(trans);
        trans.gameObject.SetActive(false);
    }

    private void DisableAnimations()
    {
        animsContainer.SetActive(false);
    }
}
