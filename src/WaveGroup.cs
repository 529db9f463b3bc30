/*
 * Loads a set of waves that share a start pause and drives them. update forwards to every wave,
 * and each wave reports its start through onWaveCreated. Once all have started, the group's
 * endTime becomes the latest wave endTime, and the group counts as ended only when every wave has
 * started and each reports isEnded.
 */
using System.Collections.Generic;

public class WaveGroup
{
    public LevelManager manager;
    public List<Wave> waves;
    public int createdWaves;
    public int endTime;
    public int pause;
    public WaveGroup(LevelManager manager)
    {
        this.manager = manager;
        this.waves = new List<Wave>();
    }

    public void dispose()
    {
        if (waves != null)
        {
            for (int i = 0; i < waves.Count; i++)
            {
                waves[i].dispose();
            }
        }
        waves = null;
        manager = null;
    }

    public void initialize(XMLNode xml)
    {
        // Parsed before the waves because Wave.initialize adds this pause, in milliseconds, to its
        // start time.
        if (xml.GetValue("@pause") != null)
            pause = (int)(float.Parse(xml.GetValue("@pause")) * 1000);

        XMLNodeList wavesList = xml.GetNodeList("wave");
        for (int i = 0; i < wavesList.Count; i++)
        {
            XMLNode waveNode = (XMLNode)wavesList[i];
            Wave wave = new Wave(this);
            wave.initialize(waveNode);
            waves.Add(wave);
        }
    }

    public void showFirstWaveIcons()
    {
        for (int i = 0; i < waves.Count; i++)
        {
            waves[i].createInfoImgFirst();
        }
    }
    public void onWaveCreated()
    {
        createdWaves++;
        if (allWavesCreated())
        {
            // Starts at the current time and takes the largest wave endTime; for example, waves
            // ending at 40000 and 55000 give 55000.
            endTime = (int)Level.gameTime;
            for (int i = 0; i < waves.Count; i++)
            {
                Wave wave = waves[i];
                if (wave.endTime > endTime)
                    endTime = wave.endTime;
            }
        }
        // Called on every wave start, not only the last.
        manager.startWaves();
    }

    bool allWavesCreated()
    {
        return createdWaves >= waves.Count;
    }
    public bool isTimeEnded()
    {
        return allWavesCreated() && endTime <= Level.gameTime;
    }
    public bool isEnded()
    {
        if (!allWavesCreated())
            return false;

        for (int i = 0; i < waves.Count; i++)
        {
            if (!waves[i].isEnded())
                return false;
        }
        if (endTime <= Level.gameTime)
            return true;
        return true;
    }

    public void update()
    {
        for (int i = 0; i < waves.Count; i++)
        {
            waves[i].update();
        }
    }
}
