/*
 * A pooled collectible with a type, where only Star has behaviour here. setType starts its endless
 * spin and colour cycle, and collecting it plays a sound and starts the star bonus. The
 * colour-cycle builder is static so other images can use the same animation.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Bonus : Collectible 
{
    public enum BonusType {Star = 0, Bomb, Blast}
    public BonusType type = BonusType.Star;

    public void setType(BonusType t)
    {
        type = t;
        if (type == BonusType.Star)//yellow star
        {
            float interval = 1.0f;
            // Rotates to 180 degrees and back, one second each way, looping forever.
            DOTween.Sequence()
                .Append(transform.DORotate(new Vector3(0, 0, 180), interval, RotateMode.Fast))
                .Append(transform.DORotate(Vector3.zero, interval, RotateMode.Fast))
                .SetLoops(-1);

            // Star bonuses always start the cycle at offset 0, which is orange.
            GenerateInvinsibleAnimOnImage(GetComponent<Image>(), 0).Play();
        }
    }

    protected override void onCollectedByPlayer()
    {
        // Bomb and Blast have no effect when collected.
        if (type == BonusType.Star)
        {
            AudioManager.Instance.playCollectStar();
            MainLoop.Instance.startBonusStar();
        }
    }

    /// <summary>
    /// Cycles through seven colours, starting at colorOffset. Each step is a fade of interval followed
    /// by a hold of twice that. At 0.02, one loop takes 7 * 0.06 = 0.42 s. In low-def mode the
    /// colours snap and one loop takes 7 * 0.08 = 0.56 s.
    /// </summary>
    public static Sequence GenerateInvinsibleAnimOnImage(Image img, int colorOffset)
    {
        // Starts from black, so the first step fades in from black.
        img.color = Color.black;
        Color onCol = Color.black;
        float interval = 2f / 100f;
        Color orange = new Color(1, 132f / 255f, 0);
        Color yellow = new Color(1, 248f / 255f, 0);
        Color cyan = new Color(0, 192f / 255f, 1f);
        Color purple = new Color(199f / 255f, 0f, 1f);
        Color green = new Color(0, 1f, 12f / 255f);
        Color pink = new Color(1f, 0f, 90f / 255f);


        bool lowDef = MainLoop.Instance.gameConfig.LowDefInvincibleAnims;
        if (lowDef == true)
            interval = 0.04f;

        Sequence sq = DOTween.Sequence();
        for (int a = 0; a < 7; a++)
        {
            // The order is orange, red, pink, blue, cyan, green, yellow. An offset of 2 starts at
            // pink, and larger offsets wrap modulo 7. A negative sum matches no case and keeps the
            // previous colour.
            switch ((a + colorOffset) % 7)
            {
                case 0:
                    onCol = orange;
                    break;
                case 1:
                    onCol = Color.red;
                    break;
                case 2:
                    onCol = pink;
                    break;
                case 3:
                    onCol = Color.blue;
                    break;
                case 4:
                    onCol = cyan;
                    break;
                case 5:
                    onCol = green;
                    break;
                case 6:
                    onCol = yellow;
                    break;
            }

            if(lowDef == false)
                sq.Append(img.DOColor(onCol, interval));
            else
                sq.Append(img.DOColor(onCol, 0.00f));

            sq.AppendInterval(interval * 2);
        }
        sq.SetLoops(-1);

        return sq;


    }


}
