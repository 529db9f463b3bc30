/*
 * Area zap with no flight: the constructor rolls damage of 10 plus Utilites.randomInt(0, 5) and at
 * once hits every enemy within radius 12 of the tower eye, converted into level space.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class BulletEye : Bullet {
    const float radius = 12;

    public BulletEye(Level level) {
        damage = 10 + Utilites.randomInt(0, 5);
        Vector3 localPos = level.tower.eyeBzz.transform.position;
        localPos = level.transform.InverseTransformPoint(localPos);

        List<Enemy> l = level.getEnemiesInRadius(localPos.x, localPos.y, radius);
        for(int i = 0; i < l.Count; i++) {
            Enemy enemy = l[i];
            enemy.hit(damage, this, false, false, false);
        }
    }
}
