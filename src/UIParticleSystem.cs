//界面上的粒子特效，按控件的大小、层级、对齐显示
public class UIParticleSystem : UIWidget
{
}
