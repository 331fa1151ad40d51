/*
 * Static state shared by all scenes; it outlives scene reloads and must be reset by hand, as
 * GameUI.ReGame does. AllPlayerData, keyed by game id, feeds the leaderboard and the end-of-game
 * winner, and mySelf is the local player's entry in it. OtherPlayerNum gates position messages in
 * InitSocket. NameTable names the simulated players GameController adds, picked with
 * Random.Range(0, Length), whose upper bound is excluded, so every index is valid and repeats are
 * possible.
 */
using UnityEngine;

using System.Collections.Generic;
public class Global {
    /// <summary>
    /// Also stored in AllPlayerData under its gameId; ReGame zeroes its hat counts and puts it back
    /// as the only entry.
    /// </summary>
    public static Player mySelf;
    public static bool isLeft = false;
    public static bool isRight = false;
    public static string myName = string.Empty;
    /// <summary>
    /// 其他玩家数量，用来判断是否发监听位置消息
    /// </summary>
    public static int OtherPlayerNum = 0;
    public static Dictionary<int, Player> AllPlayerData = new Dictionary<int, Player>();
    /// <summary>
    /// GameUI sets it false when the camera moves to another winner, and ReGame sets it back to
    /// true.
    /// </summary>
    public static bool isMove = true;
    public static int roomid;
    /// <summary>
    /// Six colours running from white to pure green; red falls from 255 to 0 while green stays at
    /// 255.
    /// </summary>
    public static Color32[] pc = new Color32[]{new Color32(255,255,255,255),
                                               new Color32(200,255,200,255),
                                               new Color32(150,255,200,255),
                                               new Color32(100,255,100,255),
                                               new Color32(50,255,50,255),
                                               new Color32(0,255,0,255),
                                                };
    /// <summary>
    /// 是否显示排行榜
    /// </summary>
    public static bool ShowList = true;
    //角色名称
    public static string[] NameTable = new string[]{"帅到上帝都晕倒","动不动就胖了","老师我腰不好嘞",
    "骑马的跳蚤","冬日傲娇菊","洗头发的秃子","怪咖逗比","大饼你咋变扁了","专杀对面老乌龟",
    "五行缺钱","回眸一笑鸡飞狗跳","蜀国犀利哥","贱是一种态度","嫂子且慢","我的智商开外挂",
    "施主，给点…情","咬狗专业户","国际辣条协会会长","分手后还是兄弟í","骑猪Δ追太阳",
    "一天到晚红烧的鱼","贫尼想借色","你个撸不死的","小姐可否借个吻","跑到坟场去吓鬼",
    "我想和你去优衣库","装逼造脸一顿踢","可萌可猛づ","暮然回首脖子疼","扛起拖把扫天下",
    "春梦总被尿憋醒","君子坦蛋蛋","假烟假酒假朋友","人丑没钱嘴也不甜","幼稚园大姐大",
    "你丑到我了","秃驴，给爷笑①个","上学是会呼吸的痛","打小就酷","贫僧渡了你","嗱媳妇换糖糖",
    "你们城里人真会玩","放荡不羁的腿毛","帅气的板栗","闷骚°是种气质美","鮃胷这亊吥怪硪",
    "小姐，你好胸哦","不吃貓de魚","老衲法号施暴","不会游泳的鱼","南楼画角","北战南征",
    "一曲冷凌霜","旧城冷巷雨未停","北慕城南","落花浮王杯","拟墨画扇","折月煮酒","醉酒当歌","沉梦听雨",
    "凉生初雨","笑饮孤鸿","浮世清欢","三千痴妄","墨亦成碑","梦祭离天","步崖","羁旅长堪醉","百裹行者",
    "花折亦无情","罗镜里青鸾","忆那时峥嵘","风卷残衣","清酒暖风","剑断青丝","池暝","半盏流年",
    "东方彧卿","拱手江山讨你欢","醉酒盛唐","断笔画墨","一杯凉酒","血染墨冢","醉青弦","风云谁人盖",
    "温酒对奕","北风吹白舟","寒山转苍翠","烈酒清风","独奏夜上弦","惹尽风尘","南悸长安","尘埃之里",
    "墨离尘","执扇掩笑颜","千杯风月醉","崇凛","月下独酌","Sad or happy","Gentle Miss","Hypocrites",
    "Linger.","Your world.","% Minx","High High","MONSTER","* Mo flowers","Complacent 〃",
    "Disappointed °","Jin ink","Lonely-2c °","Dream.","Flower lover","Oh, my bus","Heartbeat -",
    "Shuying °","Danding Mr. Sen,","Waste","Nonsense","Lu extravagant °","Jone A","Arrogance.",
    "Waylung °","Still prime","The Classic / *","A Dream","taste"," happiness"," capital","'A Cityclear sky #",
    "〢 ヽ demeanor","revive","compromise,","Donkey baby *","Like masks","Vanity","Slovenly uncle","Pit father",
    "Bang-","freedom.","Pull sister er.","Parting song / *","White graces","Goodbye chome","Being entered °",
    "A good man","╭ child heart","さ、我不太懂渴望你懂","_恋上不归路","?小丑的世界","幸福突然右转","ゝ 奶 昔。↙",
    "▓会幸福的つ","谁的眼泪°卑微了承诺","-那年夏天1/m","心中满是悔恨,","-情若能自控","何必 困，在 -",
    "青春、就是用來揮霍的~","再见,我的少年","同情心。泛滥","硪說、╮伱可以滾么？﹏","回忆再美，也只是回忆",
    "喜歡妳微笑」","▍ 空城住着颗 空心。","失温旳拥抱","你给过我几次关心、","承诺曾经拥有","﹌心疼自己的无辜",
    "像小孩迷了路ヾ.","不敢面对所有","繽紛的美夢ヽ 。","暧昧| 无分手","肤浅的爱情╮无法延续至","我还能相信谁",
    "听你唱情歌卍","ら゛糊涂范°","对不起，多少钱一斤","岁月蹉跎了繁华","沉溺在自己杜撰的幸福ゞ","我恨我爱你",
    "我想做个坏孩子。","没有不离不弃的恋爱。","oοゞ白天不懂包爷的黑","emotion°会失控ゝ","记得你说娶我",
    "děng你滴╮回头","扯着灵魂散步","゛戏子ゝ忘了剧﹏","想妳，零點零壹分。","*~与爱无关ゞ","# 请安静地忘记我/",
    "蜕变、我不再是小女人。","≈ 半冷半柔半妖娆゜","没你我过得很好。","艳阳天の微笑","在我掌纹中安身立命゜",
    "怎么唱情歌\\","谁给予我三千宠爱"};
}
