/*
 * Ladder-screen enums, a name-and-description struct and a long list of language constants.
 * LanguageConstantType runs from 0 to 200 with no gap or repeat, each member equal to its
 * position, so it has 201 members. LadderModelType and LadderPositionType instead use explicit
 * values that leave gaps, so their numbers are not positions.
 */
using UnityEngine;


    /// <summary>
    /// Four modules numbered 0 to 3; Count is 4, the number of members before it, so counting from
    /// 0 while below Count visits LadderList through LadderRule.
    /// </summary>
    public enum LadderModuleType
    {
        LadderList = 0,
        LadderShop = 1,
        FightLoading = 2,
        LadderRule = 3,
        Count = 4
    }
    /// <summary>
    /// Values are explicit and not in listing order, and 3 to 9 and 11 have no member.
    /// </summary>
    public enum LadderModelType
    {
        Ladder_01 = 1,
        Ladder_02 = 2,
        /// <summary>
        /// Ladder_03 is 0, so default(LadderModelType) and any unset field of this type read as
        /// Ladder_03.
        /// </summary>
        Ladder_03 = 0,
        Ladder_10 = 10,
		/// <summary>
		/// Ladder_King is 12, the highest value, two past Ladder_10.
		/// </summary>
		Ladder_King = 12
    }
    /// <summary>
    /// Starts at 1, so a zero-initialized LadderPositionType matches no member and Enum.IsDefined
    /// returns false for it.
    /// </summary>
    public enum LadderPositionType
    {
        Outside = 1,
        King = 2,
        Evolute = 3
    }


    /// <summary>
    /// A default Descinfo holds null in both name and desc.
    /// </summary>
    public struct Descinfo
    {
        public string name;
        public string desc;
    }

	/// <summary>
	/// Every value is written out, so reordering lines changes no number; a new member needs its
	/// own value, because the compiler accepts a repeated number and would make two names equal.
	/// </summary>
	public enum LanguageConstantType
	{
		title_ladder=0                                       ,
		tip_day=1                                            ,
		btn_ladder_shop=2                                    ,
		tip_ladder_shop=3                                    ,
		/// <summary>
		/// tip_ladder_reward1 and tip_ladder_reward2 are 4 and 5, but tip_ladder_reward3 is 55, so
		/// the suffix gives no fixed offset from 4.
		/// </summary>
		tip_ladder_reward1=4                                 ,
		tip_ladder_reward2=5                                 ,
		/// <summary>
		/// tip_ladder_rank is 6 and tip_ladder_rank_num 7, while tip_ladder_rank2 sits far off at
		/// 90.
		/// </summary>
		tip_ladder_rank=6                                    ,
		tip_ladder_rank_num=7                                ,
		tip_ladder_score=8                                   ,
		tip_ladder_king=9                                    ,
		tip_ladder_effect=10                                 ,
		tip_time_limit=11                                    ,
		btn_ladder_use=12                                    ,
		btn_ladder_used=13                                   ,
		btn_ladder_enter=14                                  ,
		/// <summary>
		/// btn_ladder_start, 15, and btn_ladderstart, 20, are separate members with different
		/// values.
		/// </summary>
		btn_ladder_start=15                                  ,
		tip_ladder_level=16                                  ,
		btn_ladder_exchanged=17                              ,
		btn_ladder_exchange=18                               ,
		btn_change_char=19                                   ,
		btn_ladderstart=20                                   ,
		tip_sell_success=21                                  ,
		tip_carrot_error=22                                  ,
		btn_level_start=23                                   ,
		btn_buy=24                                           ,
		tip_bless=25                                         ,
		tip_unlock=26                                        ,
		tip_buy_success=27                                   ,
		tip_Enter=28                                         ,
		tip_champion=29                                      ,
		tip_PvpTittle=30                                     ,
		tip_gold_error=31                                    ,
		tip_diamond_error=32                                 ,
		tip_player_name=33                                   ,
		tip_race_result=34                                   ,
		/// <summary>
		/// tip_reward is 35 and tip_reward2 is 166; the two are not adjacent.
		/// </summary>
		tip_reward=35                                        ,
		btn_share=36                                         ,
		tip_race_addition=37                                 ,
		tip_equip=38                                         ,
		tip_level=39                                         ,
		tip_skill=40                                         ,
		btn_return=41                                        ,
		tip_history_best=42                                  ,
		btn_next_level=43                                    ,
		btn_stronger=44                                      ,
		btn_try_again=45                                     ,
		tip_result_time_limit=46                             ,
		tip_result_hp_limit=47                               ,
		tip_score=48                                         ,
		tip_target=49                                        ,
		tip_spend_time=50                                    ,
		tip_target_not_reach=51                              ,
		btn_drop_details=52                                  ,
		tip_distance=53                                      ,
		tip_no_record=54                                     ,
		tip_ladder_reward3=55                                ,
		btn_confirm=56                                       ,
		tip_code_input=57                                    ,
		tip_invt_code=58                                     ,
		tip_gift_code=59                                     ,
		tip_null_core_error=60                               ,
		/// <summary>
		/// tip_get_reward1 to tip_get_reward5 run 61 to 65, so reward n is 60 plus n; the sixth is
		/// spelled tip_get_reward_6 and sits at 165, so that arithmetic stops at 65 and Enum.Parse
		/// of tip_get_reward6 finds no member.
		/// </summary>
		tip_get_reward1=61                                   ,
		tip_get_reward2=62                                   ,
		tip_get_reward3=63                                   ,
		tip_get_reward4=64                                   ,
		tip_get_reward5=65                                   ,
		tip_ladder_level_reward=66                           ,
		/// <summary>
		/// The tip_need_ entries form one unbroken block from 67 to 74, ending with tip_need_key.
		/// </summary>
		tip_need_stamina=67                                  ,
		tip_need_core_energy=68                              ,
		tip_need_exchangeTicket=69                           ,
		tip_need_stone=70                                    ,
		tip_need_carrot=71                                   ,
		tip_need_gold=72                                     ,
		tip_need_diamond=73                                  ,
		tip_need_key=74                                  ,
		tip_not_king=75                                      ,
		tip_get_race_item=76                                 ,
		tip_get_race_item_buff=77                            ,
		btn_improve=78                                       ,
		tip_points=79                                        ,
		tip_skill_unlock=80                                  ,
		tip_skill_upgrade=81                                 ,
		btn_acheive=82                                       ,
		tip_none_restTime=83                                 ,
		tip_buy_more_ship=84                                 ,
		/// <summary>
		/// tip_endless is 85; tip_endless_max_distance is a separate member at 156.
		/// </summary>
		tip_endless=85                                       ,
		tip_rank_desc=86                                     ,
		tip_friend_list=87                                   ,
		tip_world_list=88                                    ,
		tip_king_list=89                                     ,
		tip_ladder_rank2=90                                  ,
		tip_CopyNameOk=91                                    ,
		tip_ApplyOk=92                                       ,
		tip_ApplySelfEro=93                                  ,
		tip_ApplyInputEro=94                                 ,
		friend_SureDelete=95                                 ,
		str_hoursLogin=96                                    ,
		str_daysLogin=97                                     ,
		str_online=98                                        ,
		tip_ApplyNoPlayerEro=99                              ,
		tip_ApplyIsFriendEro=100                             ,
		tip_NoMail=101                                       ,
		btn_cancel=102                                       ,
		/// <summary>
		/// The 8 in this name is part of the name only; its value is 103.
		/// </summary>
		target_race_8=103                                    ,
		tip_beyond_friend=104                                ,
		tip_world_rank=105                                   ,
		tip_friend_rank=106                                  ,
		btn_details=107                                      ,
		tip_checkpoint_count=108                             ,
		tip_new_friend=109                                   ,
		tip_friend_gift=110                                  ,
		tip_system_notice=111                                ,
		btn_all_ignore=112                                   ,
		btn_all_confirm=113                                  ,
		btn_all_get=114                                      ,
		tip_today_last_chance=115                            ,
		tip_gift_num=116                                     ,
		tip_system_mail_time=117                             ,
		tip_today_last_num=118                               ,
		tip_enter_id=119                                     ,
		tip_my_id=120                                        ,
		btn_copy=121                                         ,
		btn_paste=122                                        ,
		btn_add=123                                          ,
		btn_send_quest=124                                   ,
		tip_already_seek=125                                 ,
		tip_seek_vit=126                                     ,
		tip_split_miss=127                                   ,
		tip_core_get_today=128                               ,
		tip_buy_all=129                                      ,
		tip_core_energy_buy=130                              ,
		tip_core_energy_rule=131                             ,
		btn_lock=132                                         ,
		tip_get_level_star=133                               ,
		tip_level_treasure=134                               ,
		tip_level_treasure_remaind=135                       ,
		tip_ask_friend_help=136                              ,
		tip_friend_help_limit=137                            ,
		tip_friend_already_help=138                          ,
		tip_level_unlock_remaind=139                         ,
		tip_send_request=140                                 ,
		tip_already_get=141                                  ,
		tip_star_request=142                                 ,
		tip_sweep_tittle=143                                 ,
		tip_sweep_time_reward=144                            ,
		/// <summary>
		/// tip_ship_right1 to tip_ship_right7 run 145 to 151, so right n is 144 plus n;
		/// tip_ship_name1 to tip_ship_name3 follow at 152 to 154, name n being 151 plus n, so name
		/// 2 is 153.
		/// </summary>
		tip_ship_right1=145                                  ,
		tip_ship_right2=146                                  ,
		tip_ship_right3=147                                  ,
		tip_ship_right4=148                                  ,
		tip_ship_right5=149                                  ,
		tip_ship_right6=150                                  ,
		tip_ship_right7=151                                  ,
		tip_ship_name1=152                                   ,
		tip_ship_name2=153                                   ,
		tip_ship_name3=154                                   ,
		tip_level_complete_radio=155                         ,
		tip_endless_max_distance=156                         ,
		tip_pvp_score=157                                    ,
		tip_perfect_sum=158                                  ,
		tip_combo_max=159                                    ,
		tip_history_max=160                                  ,
		tip_player_info=161                                  ,
		tip_add_to_friend=162                                ,
		tip_role_id=163                                      ,
		/// <summary>
		/// From btn_char, 164, entries are column-aligned with spaces; spacing has no effect on the
		/// values, which stay contiguous.
		/// </summary>
		btn_char                = 164                        ,
		tip_get_reward_6        = 165                        ,
		tip_reward2             = 166                        ,
		tip_repeat_avatar       = 167                        ,
		tip_ladder_detail       = 168                        ,
		tip_rule_ladder_reward  = 169                        ,
		tip_mul_play            = 170                        ,
		tip_continue_win        = 171                        ,
		tip_upgrade_treasure    = 172                        ,
		tip_season_result       = 173                        ,
		tip_season_final_remaind= 174                        ,
		tip_rule_friend_rank    = 175                        ,
		tip_rule_world_rank     = 176                        ,
		tip_ladder_metal_level  = 177                        ,
		tip_curr_continue_win   = 178                        ,  
		/// <summary>
		/// From here the trailing comma follows the value directly; values still rise by one per
		/// line.
		/// </summary>
		tip_max_continue_win    = 179,
		tip_win_time            = 180,
		tip_total_time          = 181,
		tip_discount            = 182,
		tip_rank                = 183,
		tip_origin              = 184,
		tip_item_origin         = 185,
		btn_repair              = 186,
		tip_repair_core         = 187,
		btn_ignore              = 188,
		/// <summary>
		/// tip_low_property1 and tip_low_property2 are 189 and 190.
		/// </summary>
		tip_low_property1       = 189,     
		tip_low_property2       = 190,
		/// <summary>
		/// The three btn_develop_ members are consecutive, 191 to 193.
		/// </summary>
		btn_develop_rabbit      = 191,
		btn_develop_equip       = 192,
		btn_develop_core        = 193,
		tip_advise_score_addition = 194,
		tip_unlock_request      = 195,
		tip_select_friend      = 196,
		tip_wait_more_level     = 197,
		tip_ready_go            = 198,
		tip_get_all_reward      = 199,
		/// <summary>
		/// Last and highest member at 200; the 51 is part of its name, not its value.
		/// </summary>
		tw_51                   = 200,
	}
