using QUASARA_00_DataAccessLib;

namespace SynoLix
{
    /// <summary>
    /// The numeric values are fixed, so the enum can be stored or compared as an int; the first two
    /// letters give the primary direction and the last two the secondary one.
    /// </summary>
    public enum ChannelShowMode
    {
        //正序从左上 到 右下
        LRTB = 0,//左到右,每行都向左
        //右序从右上 到 左下
        RLTB = 1,//右到左,每行都向右
        //正序从左下 到 右上
        LRBT = 2,//左到右,每行都向左
        //右序从右下 到 左上
        RLBT = 3,//右到左,每行都向右
        //从上到下，从左到右
        TBLR = 4,//上到下,每行都向下
                 //从上到下，从右到左
        TBRL = 5,//上到下,每行都向上
                 //从下到上，从左到右
        BTLR = 6,//下到上,每行都向下
                 //从下到上，从右到左
        BTRL = 7,//下到上,每行都向上
    }
}
