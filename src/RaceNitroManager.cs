/*
 * Tracks the local player's nitro store: it fills up to nitroMax, is sorted into a stage by
 * amount, drains each frame while released and, once empty, drains health instead when
 * nitroHpConsumeSpeed is positive. Launch, End and Stop pass through to the player controller and
 * keep isRelease in step with it.
 */
using UnityEngine;

public class RaceNitroManager
{
    public float storageAmount;                                                 // 喷射剂存储量
    public float nitroMax = 450.0f;
    public float nitroSpeed = 0.3f;
    public float nitroConsumeSpeed = 90.0f;
    public int loseNitro = 50;
    private NitroStageType storageType;
    public float nitroConsumeFactor = 1.0f;

    public bool isRelease;
    public int startNitroValue;
    public float nitroHpConsumeSpeed;

    public float nitroStartTime;

    public bool isBreak;

    public float oldNitroConsumeSpeed;

    public bool IsAccumEnough
    {
        get
        {
            return storageType != NitroStageType.Inactvie;
        }
    }

    public bool IsAccumMax
    {
        get 
        {
            return storageType == NitroStageType.Max;
        }
    }

    public bool LaunchNitro()
    {
        PlayerController plr = RaceScene.getInstance().GetYourPlayerController();
        bool launchRs = plr.StartNitro(false);
        if (launchRs)
        {
            isRelease = true;
        }
        return launchRs;
    }

    public void EndNitro()
    {
        EndNitro(RaceScene.getInstance().GetYourPlayerController());
    }

    public void EndNitro(PlayerController plr)
    {
        plr.EndNitro(false);
        isRelease = false;
    }

    public void StopNitro(PlayerController plr)
    {
        UpdateNitroStage();
        if (plr == null)
        {
            plr = RaceScene.getInstance().GetYourPlayerController();
        }
        plr.StopNitro(false);
        isRelease = false;
    }

    public bool AddNitroValue(float spliNum, PlayerController plr = null)
    {
        storageAmount += spliNum;
        storageAmount = Mathf.Min(storageAmount, nitroMax);
        // Only the upper bound is clamped. With nitroMax 450 and 440 stored, adding 30 leaves 450
        // and sets the Max stage.
        bool isReach = UpdateNitroStage();
        return isReach;
    }

    private bool UpdateNitroStage()
    {
        // Stages: at or above nitroMax is Max, below 60 is Inactvie, anything between is Normal.
        // The result is true for any stage but Inactvie, so 59 returns false and 60 returns true.
        if (storageAmount >= nitroMax)
        {
            storageType = NitroStageType.Max;
        }
        else if (storageAmount < 60)
        {
            storageType = NitroStageType.Inactvie;
        }
        else
        {
            storageType = NitroStageType.Normal;
        }
        return storageType == NitroStageType.Normal || storageType == NitroStageType.Max;
    }

    public bool ConsumeNitro()
    {
        // Frame-rate independent drain: at 90 per second and a 1/60 s frame, 1.5 is removed.
        storageAmount -= Time.deltaTime * nitroConsumeSpeed;
        UpdateNitroStage();
        if (storageAmount <= 0)
        {
            storageAmount = 0;

            // With the store empty, nitro continues only if nitroHpConsumeSpeed is positive,
            // paying with health and starting the offense effect; otherwise it returns false.
            if (nitroHpConsumeSpeed > 0)
            {
                PlayerController plr = RaceScene.getInstance().GetYourPlayerController();
                plr.AddHp(-Time.deltaTime * nitroHpConsumeSpeed, false, false);
                RaceScene.getInstance().GetYourPlayerSkillController().DoSkillFXStart(RacePlayerSkillEffectType.Offense);
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            RaceScene.getInstance().GetYourPlayerSkillController().DoSkillFXStop(RacePlayerSkillEffectType.Offense);
            return true;
        }
    }

    public float GetNitroStorageRate()
    {
        // Percent full: 225 of 450 gives 50.
        return storageAmount / nitroMax * 100f;
    }

    public void UpdateNitroConsumeSpeed(float value)
    {
        nitroConsumeSpeed = value;
    }

    public void AddNitroConsumeFactor(float value)
    {
        // Factors compound, and removing them in reverse order restores the speed: adding 0.2 at
        // speed 90 gives factor 1.2 and speed 108; removing 0.2 divides 108 by 1.2 back to 90 and
        // the factor back to 1.
        nitroConsumeFactor *= (1 + value);
        nitroConsumeSpeed *= nitroConsumeFactor;
    }

    public void RemoveNitroConsumeFactor(float value)
    {
        nitroConsumeSpeed /= nitroConsumeFactor;
        nitroConsumeFactor /= (1 + value);
    }

    public void ResetNitroConsumeSpeed()
    {
        nitroConsumeSpeed = oldNitroConsumeSpeed;
    }
}
