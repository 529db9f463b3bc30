/*
 * Runs one enemy wave loaded from XML. An icon appears infoImgLifeTime before the scheduled start.
 * The wave begins at that start, or earlier when the icon is clicked, paying a bonus that shrinks
 * as the countdown runs. Each listed enemy then spawns once its delay has passed, and spawned
 * enemies are tracked until dead so the owning WaveGroup can ask isEnded. XML seconds are
 * multiplied by 1000 to match Level.gameTime.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using UnityEngine;
using System.Collections.Generic;

public class Wave
{
    public float time;
    /// <summary>
    /// One Hashtable per enemy to spawn, holding name, delay, side, y and x; line formations are
    /// already expanded into separate entries.
    /// </summary>
    private List<Hashtable> enemies = new List<Hashtable>();
    private List<Enemy> createdEnemies = new List<Enemy>();
    /// <summary>
    /// Indices into enemies that have been spawned; it never shrinks, unlike createdEnemies, which
    /// drops dead ones.
    /// </summary>
    private List<int> createdEnemiesIndex = new List<int>();

    private float lifeTime;
    private WaveGroup waveGroup;
    private bool isCreated;
    private int createTime;
    public int endTime;
    private string side = "left";
    private bool isFirst;
    public WaveIcon infoImg;
    private int infoImgCreateTime;
    private bool isInfoImgCreated;
    private float percents;
    private bool isAddMoney;
    private int preStartMoney;

    public Wave(WaveGroup waveGroup)
    {
        this.waveGroup = waveGroup;
    }
    public int deadEnemiesCount { get { return createdEnemiesIndex.Count - createdEnemies.Count; } }
    public void dispose()
    {
        enemies = null;
        createdEnemies = null;
        createdEnemiesIndex = null;
        if (infoImg != null)
            waveGroup.manager.level.DestroyObject(infoImg.gameObject);
        infoImg = null;

        waveGroup = null;
    }

    public void initialize(XMLNode xml)
    {
        lifeTime = float.Parse(xml.GetValue("@lifeTime")) * 1000;

		if ( xml.GetValue("@preStartMoney") != null )
		{
			preStartMoney = int.Parse( xml.GetValue("@preStartMoney") );
		}
		else
		{
			preStartMoney = waveGroup.manager.preStartMoney;
		}

        // Example: at gameTime 0, an icon lead of 5000, a group pause of 2000 and @pause 3 give
        // createTime 10000 and the icon at 5000.
        createTime = (int)(Level.gameTime + waveGroup.manager.infoImgLifeTime + waveGroup.pause);
        if (xml.GetValue("@pause") != null)
            createTime += int.Parse(xml.GetValue("@pause")) * 1000;
        infoImgCreateTime = createTime - waveGroup.manager.infoImgLifeTime;

        if (xml.GetValue("@side") != null)
            side = xml.GetValue("@side");

        XMLNodeList enemiesList = xml.GetNodeList("enemy");
        for (int i = 0; i < enemiesList.Count; i++)
        {
            XMLNode enemyNode = (XMLNode)enemiesList[i];
            string name = enemyNode.GetValue("@name");

            float delay = float.Parse(enemyNode.GetValue("@delay")) * 1000;
            string es = side;
            if (enemyNode.GetValue("@side") != null)
                es = enemyNode.GetValue("@side");

            // A name containing line is split on '-': part 0 is the enemy name and part 2 the
            // count, laid out as a formation.
            if (name.IndexOf("line") != -1)
            {
                string[] enemyD = name.Split('-');
                int enemyCount = int.Parse(enemyD[2]);

                name = enemyD[0];

                float enemyHDist = 10f;
                // Rows are 10 apart and centred on y -260: 5 enemies start at -280, giving -280 to
                // -240; 4 start at -275, giving -275 to -245.
                float currY = -260f - Mathf.Floor(enemyCount / 2) * enemyHDist;
                if (enemyCount % 2 == 0)
                    currY += enemyHDist / 2f;

                // x offsets grow by 12 (negated for the right side) up to the middle, then shrink:
                // 5 enemies get 0, 12, 24, 12, 0; with 4 the skipped step gives 0, 12, 12, 0.
                float currX = 0f;
                float signX = es == "left" ? 12 : -12;
                int middleIndex = Mathf.FloorToInt(enemyCount / 2);

                for (int j = 0; j < enemyCount; j++)
                {
                    addEnemy(name, delay, es, currY + j * enemyHDist, currX);

                    if (j == middleIndex)
                        signX *= -1;

                    if (j == middleIndex - 1 && enemyCount % 2 == 0)
                    {
                        continue;
                    }
                    else
                        currX += signX;
                }
            }
            else
                addEnemy(name, delay, es, 0, 0);
        }
    }

    private void addEnemy(string name, float delay, string side, float y, float x)
    {
        Hashtable enemy = new Hashtable();
        enemy.Add("name", name);
        enemy.Add("delay", delay);
        enemy.Add("side", side);
        enemy.Add("y", y);
        enemy.Add("x", x);
        enemies.Add(enemy);
    }

    /// <summary>
    /// Shows the icon as the first wave and moves both times back, so createTime is already reached
    /// and the next update starts the wave.
    /// </summary>
    public void createInfoImgFirst()
    {
        createInfoImg(true);
        infoImgCreateTime = (int)(Level.gameTime - waveGroup.manager.infoImgLifeTime);
        createTime = (int)Level.gameTime;
    }

    public void createInfoImg(bool isFirst)
    {
        if (isCreated) return;

        this.isFirst = isFirst;
        // Only non-first waves pay an early-call bonus or show countdown progress.
        isAddMoney = !isFirst;
        isInfoImgCreated = true;

        if (side == "left")
            infoImg = waveGroup.manager.level.waveIconLeft;
        else
            infoImg = waveGroup.manager.level.waveIconRight;

        infoImg.setProgress(0f);
        // The icon object is shared by all waves on the same side, so createWave unsubscribes this
        // handler before another wave reuses it.
        infoImg.onClick += infoImgClick;
        infoImg.show(isFirst);
    }

    void showWaveInfo()
    {
    }

    void hideWaveInfo()
    {
    }

    void infoImgClick(object sender, EventArgs e)
    {
        if (isAddMoney)
        {
            // Example: percents 0.25, preStartMoney 100 and a moneyWave upgrade of 0.2 give
            // floor(0.75 × 100 × 1.2) = 90.
            int money = Mathf.FloorToInt((1f - percents) * preStartMoney * (Upgrades.getUpgr("TOWER", "moneyWave") + 1f));
            if (money > 0)
            {
                waveGroup.manager.level.money += money;
                AutoRemoveText txt = waveGroup.manager.level.InstantiateObject(waveGroup.manager.level.rastFactory.autoRemoveText).GetComponent<AutoRemoveText>();
                txt.initialize("+ $" + money, 1500);
                txt.textField.fontInfo = txt.fonts[3];
                txt.textField.scale = new Vector2(0.75f, 0.75f);
                txt.color = new Color(1f, 0.8588235f, 0, 1f);
                Vector3 p = infoImg.transform.position;
                p.x += side == "left" ? 50 : -50;
                p.y += 50;
                txt.transform.position = p;
                txt.transform.parent = infoImg.transform.parent;
            }
        }
        createWave();
    }

    public void createWave()
    {
        isCreated = true;
        endTime = (int)(Level.gameTime + lifeTime);
        waveGroup.onWaveCreated();
        if (infoImg != null)
        {
            infoImg.onClick -= infoImgClick;
            infoImg.hide();
        }

        if (waveGroup.manager.level.helps.currentHint == 12)
        {
            waveGroup.manager.level.helps.hideHint();
        }
    }
    public bool isTimeEnded()
    {
        return isCreated && endTime <= Level.gameTime;
    }
    public bool isEnded()
    {
        if (isCreated)
        {
            bool allCreated = createdEnemiesIndex.Count == enemies.Count;
            bool allDead = allCreated && createdEnemies.Count == 0;
            // && binds tighter, so the wave ends once every enemy has spawned and either all are
            // dead or lifeTime has run out.
            if (allDead || isTimeEnded() && allCreated)
            {
                return true;
            }
        }
        return false;
    }

    public void update()
    {
        if (!isInfoImgCreated && Level.gameTime >= infoImgCreateTime)
        {
            createInfoImg(false);
        }
        if (!isCreated && Level.gameTime >= createTime)
        {
            createWave();
        }
        if (isInfoImgCreated && !isCreated && isAddMoney && !isFirst)
        {
            // Fraction of the countdown elapsed: 0 when the icon appears, 1 at createTime.
            percents = (Level.gameTime - infoImgCreateTime) / waveGroup.manager.infoImgLifeTime;
            infoImg.setProgress(percents);
        }
        if (isCreated)
        {
            time += Level.deltaTime;
            for (int i = 0; i < enemies.Count; i++)
            {
                Hashtable enemy = enemies[i];
                // Spawning only happens in GAME state, so due enemies wait during other states;
                // createdEnemiesIndex stops an entry from spawning twice.
                if ((float)enemy["delay"] <= time && createdEnemiesIndex.IndexOf(i) == -1 && waveGroup.manager.level.state == GameState.GAME)
                {
                    createdEnemiesIndex.Add(i);
					Enemy createdEnemy = waveGroup.manager.createEnemy((string)enemy["name"], (string)enemy["side"], (float)enemy["y"], (float)enemy["x"], false);
                    createdEnemies.Add(createdEnemy);

					if ( createdEnemy is Parashutist )
					{
						(createdEnemy as Parashutist).wave = this;
					}
                }
            }
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int j = createdEnemies.Count - 1; j >= 0; j--)
            {
                if (createdEnemies[j] == null || !createdEnemies[j].alive)
                {
                    createdEnemies.RemoveAt(j);
                }
            }
        }
    }

	/// <summary>
	/// Swaps a tracked enemy for its replacement, so the wave stays open until the new one dies;
	/// untracked enemies are ignored.
	/// </summary>
	public void replaceEnemy( Enemy enemy, Enemy toEnemy )
	{
		int ind = createdEnemies.IndexOf(enemy);
		if ( ind > -1 )
		{
			createdEnemies.RemoveAt(ind);
			createdEnemies.Add( toEnemy );
		}
	} 
}
