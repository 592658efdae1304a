/*
 * Shows one timed buff with its name, icon and a radial cooldown fill. Init activates the view and
 * starts counting down from time seconds, and Update drains the fill each frame. When the time
 * runs out the view deactivates itself, which PlayerBuffInfo treats as free for reuse.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Asynchronous;
using Assets.Scripts.UI;

public class BuffItem : MonoBehaviour
{
    [SerializeField]
    private Text _nameText;
    [SerializeField]
    private AsynchronousImage _buffImage;
    [SerializeField]
    private Image _buffCDImage;

    private float _buffCDTime;
    private float _totalCDTime;

    private bool startCD;

    public void Init(int itemIcon, int time, string name)
    {
        gameObject.SetActive(true);
        _buffImage.SetImage(itemIcon, 0);
        _buffCDImage.fillAmount = 1;
        _totalCDTime = _buffCDTime = time;
        _nameText.text = name;
        startCD = true;
    }

    private void Update()
    {
        if (startCD)
        {
            _buffCDTime -= Time.deltaTime;
            if (_buffCDTime <= 0)
            {
                _buffCDTime = 0;
                startCD = false;
                gameObject.SetActive(false);
            }
            // The fill is the remaining time over the total; for example, 3 s left of 10 gives
            // 0.3.
            _buffCDImage.fillAmount = _buffCDTime / _totalCDTime;
        }
    }
}
